/*
 * Builds a TransformPath from a stream of positions while consulting a RestrictorComposite. Start
 * is refused where the restrictors disallow the point, Update skips positions that would make the
 * path impossible, and a node is added every 2 units from the last node. The latest accepted
 * position is remembered so Finish can end the path there when the final position is rejected.
 */
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile.Pathing
{
    /// <summary>
    /// This class provides simple path creation for tests
    /// </summary>
    public class TestPathCreator : IPathCreator
    {
        /// <summary>
        /// The last position that passed the restrictors; it serves as the fallback end point.
        /// </summary>
        private Vector3 _lastValidPosition;

        private readonly RestrictorComposite _restrictors = new RestrictorComposite();


        public void AddRestrictor(IPathRestrictor restrictor)
        {
            _restrictors.Add(restrictor);
        }


        public void RemoveRestrictor(IPathRestrictor restrictor)
        {
            _restrictors.Remove(restrictor);
        }


        public bool IsPathValid { get; private set; }
        public IPath Path { get; private set; }


        public bool Start(Vector3 position)
        {
            // A refused start leaves any previous Path untouched and returns false.
            if (!_restrictors.CanStartPath(position))
            {
                return false;
            }

            Path = new TransformPath();
            Path.AddNode(position);

            _lastValidPosition = position;

            return true;
        }

        public void Update(Vector3 position)
        {
            if (Path == null 
                || !_restrictors.IsPathPossible(Path, position) )
            {
                // Rejected positions are dropped entirely and do not update the fallback position.
                return;
                
            }

            _lastValidPosition = position;

            // Example: with the last node at the origin, an accepted position at (1.5,0,0) only
            // updates the fallback, while (2,0,0) adds a node.
            if (2f <= Vector3.Distance(Path.LastNode, position))
            {
                Path.AddNode(position);
            }
        }

        public void ForceNode(Vector3 position)
        {
            // Adds a node unconditionally, bypassing the restrictors and the 2-unit spacing, and
            // leaves the fallback unchanged.
            if (Path == null)
            {
                Path = new TransformPath();
            }

            Path.AddNode(position);
        }

        public bool CanAddNode(Vector3 position)
        {
            return _restrictors.IsPathPossible(Path, position);
        }


        public void Cancel()
        {
            // Discards the path's objects but keeps the reference in Path.
            if (Path != null)
            {
                Path.Discard();
            }
        }

        public bool Finish(Vector3 position)
        {
            // Always adds exactly one final node, either the given position or the fallback, and
            // returns true; IsPathValid is not changed here.
            if (_restrictors.IsPathPossible(Path, position))
            {
                Path.AddNode(position);
            }
            else
            {
                Path.AddNode(_lastValidPosition);
            }

            return true;
        }


        public void Finish()
        {
            // Ends at the last accepted position, which goes through the restrictor check again.
            Finish(_lastValidPosition);
        }
    }
}
