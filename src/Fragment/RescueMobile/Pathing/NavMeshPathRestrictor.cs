/*
 * A path restrictor backed by Unity's NavMesh. A path may start only where a NavMesh point lies
 * within AllowedDistanceToMesh, and may extend only if a NavMesh raycast from the last node to the
 * next point hits nothing. Both checks store their query result in LastHit for callers to inspect.
 */
using UnityEngine;

namespace Fragment.RescueMobile.Pathing
{
    public class NavMeshPathRestrictor : IPathRestrictor
    {
        /// <summary>
        /// Area mask containing only the NavMesh layer named "default", resolved once when the type
        /// is first used.
        /// </summary>
        private static readonly int DefaultWalkableMask = 1 << NavMesh.GetNavMeshLayerFromName("default");
        private const float DefaultMaxDistance = 0.5f;

        public NavMeshPathRestrictor(float maxDistance = DefaultMaxDistance)
            : this(DefaultWalkableMask, maxDistance) { }


        public NavMeshPathRestrictor(int mask, float maxDistance = DefaultMaxDistance)
        {
            AllowedDistanceToMesh = maxDistance;
            AllowedMask = mask;
        }

        public int AllowedMask { get; set; }
        public float AllowedDistanceToMesh { get; set; }

        public NavMeshHit LastHit { get; private set; }

        public bool CanStartPath(Vector3 position)
        {
            return IsPositionAllowed(position);
        }

        public bool IsPathPossible(IPath path, Vector3 nextPos)
        {
            NavMeshHit hit;
            // The bool returned by Raycast is ignored; the hit's own flag decides the result.
            // LastNode requires the path to have at least one node.
            NavMesh.Raycast(path.LastNode, nextPos, out hit, AllowedMask);
            LastHit = hit;
            return !hit.hit;
        }

        private bool IsPositionAllowed(Vector3 position)
        {
            NavMeshHit hit;
            // True when SamplePosition finds a NavMesh point within the allowed distance under the
            // mask.
            var result = NavMesh.SamplePosition(position, out hit, AllowedDistanceToMesh, AllowedMask);
            LastHit = hit;
            return result;
        }
    }
}
