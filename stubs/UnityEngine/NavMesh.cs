// Stand-in for Unity's NavMesh: one flat walkable plane at y = 0, open everywhere, with straight paths.
using System;

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public Vector3 normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public static class NavMesh
    {
        private static readonly string[] s_LayerNames = { "Default", "Not Walkable", "Jump" };

        /// <summary>The navmesh layer's index (names compared without case), or -1.</summary>
        public static int GetNavMeshLayerFromName(string layerName)
        {
            for (int i = 0; i < s_LayerNames.Length; i++)
            {
                if (string.Equals(s_LayerNames[i], layerName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static bool Walkable(int passableMask)
        {
            return (passableMask & 1) != 0;
        }

        /// <summary>The nearest walkable point within maxDistance: the point dropped onto the plane.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
        {
            hit = new NavMeshHit();
            float distance = Math.Abs(sourcePosition.y);
            if (!Walkable(allowedMask) || distance > maxDistance)
            {
                hit.position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
                hit.distance = float.PositiveInfinity;
                return false;
            }
            hit.position = new Vector3(sourcePosition.x, 0f, sourcePosition.z);
            hit.normal = Vector3.up;
            hit.distance = distance;
            hit.mask = 1;
            hit.hit = true;
            return true;
        }

        /// <summary>
        /// Traces along the plane from source to target. The plane has no edges, so the trace is
        /// blocked only where nothing is walkable; hit.position is where the trace ends.
        /// </summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
        {
            hit = new NavMeshHit();
            Vector3 source = new Vector3(sourcePosition.x, 0f, sourcePosition.z);
            Vector3 target = new Vector3(targetPosition.x, 0f, targetPosition.z);
            if (!Walkable(passableMask))
            {
                hit.position = source;
                hit.distance = 0f;
                hit.hit = true;
                return true;
            }
            hit.position = target;
            hit.normal = Vector3.zero;
            hit.distance = (target - source).magnitude;
            hit.mask = 1;
            hit.hit = false;
            return false;
        }
    }
}
