/*
 * A path restrictor that keeps the start point and every next point within AnchorDistance of
 * AnchorPoint; the path itself is not consulted.
 */
using UnityEngine;

namespace Fragment.RescueMobile.Pathing
{
    /// <summary>
    /// Restricts path creation by maximum distance
    /// </summary>
    public class DistanceRestrictor : IPathRestrictor
    {
        public DistanceRestrictor(Vector3 anchorPoint, float anchorDistance)
        {
            AnchorPoint = anchorPoint;
            AnchorDistance = anchorDistance;
        }


        public Vector3 AnchorPoint { get; set; }
        public float AnchorDistance { get; set; }

        public bool CanStartPath(Vector3 position)
        {
            // The check is inclusive: with AnchorDistance 5, a point exactly 5 units away is
            // allowed.
            return Vector3.Distance(AnchorPoint, position) <= AnchorDistance;
        }


        public bool IsPathPossible(IPath path, Vector3 nextPos)
        {
            return Vector3.Distance(AnchorPoint, nextPos) <= AnchorDistance;
        }
    }
}
