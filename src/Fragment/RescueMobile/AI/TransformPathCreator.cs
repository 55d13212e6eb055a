/*
 * Builds a TransformPath from a stream of positions. It places a sphere marker at the start, and
 * another whenever the tracked point is at least MaxNodeDistance from the last committed marker.
 * Start creates the path with a fixed first node plus a floating marker, Update drags the floating
 * marker and commits it once it is far enough away, and Finish commits or merges the trailing
 * marker based on MinNodeDistance before marking the path valid. Restrictor calls are accepted but
 * have no effect, and CanAddNode always allows.
 */
using Fragment.RescueMobile.Pathing;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// This class provides simple path creation for tests
    /// </summary>
    public class TransformPathCreator : IPathCreator
    {
        /// <summary>
        /// Scale of each marker sphere on all three axes.
        /// </summary>
        private const float NodeIndicatorSize = 0.2f;


        /// <summary>
        /// The last node committed to the path.
        /// </summary>
        private Transform _prevNode;
        /// <summary>
        /// An uncommitted marker that follows the latest position and becomes the next node when
        /// committed; until then it has no parent.
        /// </summary>
        private Transform _currentNode;
        private TransformPath _path;


        public TransformPathCreator()
        {
            // By default a node is committed every 2 units of travel, and a trailing segment
            // shorter than 0.5 units is merged at Finish.
            MinNodeDistance = 0.5f;
            MaxNodeDistance = 2f;
            IsPathValid = false;
        }

        public float MaxNodeDistance { get; set; }
        public float MinNodeDistance { get; set; }
        public bool IsPathValid { get; private set; }
        public IPath Path { get { return _path; } }


        public void AddRestrictor(IPathRestrictor restrictor)
        {
        }

        public void RemoveRestrictor(IPathRestrictor restrictor)
        {
        }


        public Vector3 PreviousNode
        {
            // Reads the last committed node, so it is usable only between Start and Finish; Finish
            // clears the reference.
            get { return _prevNode.position; }
        }


        public bool Start(Vector3 position)
        {
            // Starting again replaces any earlier path object without discarding it. Both markers
            // start at the same position, and the method always reports success.
            IsPathValid = false;
            _path = new TransformPath();
            _prevNode = CreateNode(position);
            _path.AddNode(_prevNode);
            _currentNode = CreateNode(position);
            return true;
        }

        public void Update(Vector3 position)
        {
            _currentNode.position = position;

            // Example: with the previous node at the origin, moving to (2,0,0) gives distance 2,
            // which meets MaxNodeDistance. The floating marker is committed, and a new floating
            // marker appears at the same spot.
            if (MaxNodeDistance <= Vector3.Distance(_prevNode.position, _currentNode.position))
            {
                _path.AddNode(_currentNode);
                _prevNode = _currentNode;
                _currentNode = CreateNode(position);
            }
        }


        public void ForceNode(Vector3 position)
        {
            // Commits a node immediately, ignoring distance. If no path exists yet, it also
            // creates one with a floating marker, without changing IsPathValid.
            _prevNode = CreateNode(position);

            if (_path == null)
            {
                _path = new TransformPath();
                _currentNode = CreateNode(position);
            }
            _path.AddNode(_prevNode);
        }

        public bool CanAddNode(Vector3 position)
        {
            return true;
        }


        public void Cancel()
        {
            // The path removes its committed nodes. The floating marker is destroyed separately
            // because it was never parented to the path.
            _path.Discard();
            _path = null;
            IsPathValid = false;
            if (_currentNode != null)
            {
                GameObject.Destroy(_currentNode.gameObject);
                _currentNode = null;
            }
        }

        public bool Finish(Vector3 position)
        {
            // Example with MinNodeDistance 0.5: a trailing gap of 1.2 keeps the floating marker as
            // the final node. A gap of 0.3 instead moves the previous node onto the floating
            // marker's position and destroys that marker, so the path still ends at the latest
            // point.
            if (MinNodeDistance <= Vector3.Distance(_prevNode.position, _currentNode.position))
            {
                _path.AddNode(_currentNode);
            }
            else
            {
                _prevNode.position = _currentNode.position;
                GameObject.Destroy(_currentNode.gameObject);
            }

            // Clearing both references ends the session; Update or PreviousNode now need a new
            // Start.
            _currentNode = null;
            _prevNode = null;
            IsPathValid = true;
            return true;
        }


        public void Finish()
        {
            // do nothing
        }

        protected virtual Transform CreateNode(Vector3 newPos)
        {
            var nodeTransform = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
            nodeTransform.localScale = new Vector3(NodeIndicatorSize, NodeIndicatorSize, NodeIndicatorSize);
            nodeTransform.localPosition = newPos;
            nodeTransform.gameObject.name = "Node";
            // The disabled collider keeps markers out of physics queries.
            nodeTransform.collider.enabled = false;
            TempFixLighting(nodeTransform);
            return nodeTransform;
        }

        private void TempFixLighting(Transform node)
        {
            // Puts the marker on the Floor layer and turns off shadow casting and receiving.
            node.gameObject.layer = Layer.Floor.ToInt();
            Renderer r = node.renderer;
            if (r != null)
            {
                r.castShadows = false;
                r.receiveShadows = false;
            }
        }
    }
}
