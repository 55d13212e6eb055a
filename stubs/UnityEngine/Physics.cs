// Stand-in for Unity's Physics: ray, line, sphere casts and overlaps against the live colliders, with layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }

        /// <summary>Every enabled collider on a live active object of the scene.</summary>
        internal static List<Collider> LiveColliders()
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (go.isDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components)
                {
                    Collider collider = component as Collider;
                    if ((object)collider != null && collider.IsLive)
                    {
                        result.Add(collider);
                    }
                }
            }
            return result;
        }

        private static List<Collider> LiveColliders(int layerMask)
        {
            List<Collider> result = LiveColliders();
            result.RemoveAll(c => (layerMask & (1 << c.gameObject.layer)) == 0);
            return result;
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float inflate, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            direction = direction.normalized;
            if (direction.sqrMagnitude == 0f)
            {
                return hits;
            }
            foreach (Collider collider in LiveColliders(layerMask))
            {
                float distance;
                Vector3 normal;
                if (collider.GetWorldShape().Cast(origin, direction, inflate, out distance, out normal) && distance <= maxDistance)
                {
                    Vector3 point = origin + direction * distance - normal * inflate;
                    hits.Add(new RaycastHit(collider, point, normal, distance));
                }
            }
            // Hits are sorted nearest first here, so RaycastAll returns them in that order. Unity
            // makes no promise about the order of RaycastAll results.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return First(Cast(origin, direction, 0f, maxDistance, layerMask), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 delta = end - start;
            return First(Cast(start, delta, 0f, delta.magnitude, layerMask), out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return First(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask), out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, AllLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            ColliderShape sphere = ColliderShape.Sphere(position, radius);
            List<Collider> result = new List<Collider>();
            foreach (Collider collider in LiveColliders(layerMask))
            {
                if (ColliderShape.Overlap(sphere, collider.GetWorldShape()))
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }
    }

    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform { get { return (object)m_Collider == null ? null : m_Collider.transform; } }
    }

    /// <summary>Holds the values the code sets; there is no simulation.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    /// <summary>
    /// Unity's Collision also carries contact points, impulse and relative velocity. This one keeps
    /// only the other collider and exposes nothing but its GameObject.
    /// </summary>
    public class Collision
    {
        private readonly Collider m_Collider;

        internal Collision(Collider other)
        {
            m_Collider = other;
        }

        public GameObject gameObject { get { return (object)m_Collider == null ? null : m_Collider.gameObject; } }
    }
}
