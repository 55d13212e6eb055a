// Stand-in for Unity's Collider family (Collider, BoxCollider, SphereCollider, CapsuleCollider, CharacterController): shapes in world space.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return (object)gameObject == null ? null : GetComponentInParent<Rigidbody>(); }
        }

        public Bounds bounds
        {
            // This stub builds the box even when the collider is disabled or its object is
            // inactive, whereas Unity returns an empty box in both cases.
            get { return GetWorldShape().GetBounds(); }
        }

        /// <summary>Casts the ray against this collider only.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            Vector3 normal;
            if (!GetWorldShape().Cast(ray.origin, ray.direction, 0f, out distance, out normal) || distance > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit(this, ray.origin + ray.direction * distance, normal, distance);
            return true;
        }

        /// <summary>The collider's shape in world space (scale and rotation of the transform applied).</summary>
        internal virtual ColliderShape GetWorldShape()
        {
            return ColliderShape.Sphere(transform.position, 0f);
        }

        /// <summary>Enabled, on a live active object: the collider takes part in queries and triggers.</summary>
        internal bool IsLive
        {
            get { return m_Enabled && !isDestroyed && (object)gameObject != null && !gameObject.isDestroyed && gameObject.activeInHierarchy; }
        }

        internal static float MaxAbs(float a, float b)
        {
            return Math.Max(Math.Abs(a), Math.Abs(b));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override ColliderShape GetWorldShape()
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Vector3 half = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) * 0.5f;
            return ColliderShape.Box(t.TransformPoint(center), t.rotation, half);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override ColliderShape GetWorldShape()
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            float s = Math.Max(MaxAbs(scale.x, scale.y), Math.Abs(scale.z));
            return ColliderShape.Sphere(t.TransformPoint(center), Math.Abs(radius) * s);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The axis of the capsule's height: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        internal override ColliderShape GetWorldShape()
        {
            return ColliderShape.CapsuleFrom(transform, center, radius, height, direction);
        }
    }

    /// <summary>
    /// This stub imitates only the capsule shape. Move, SimpleMove, isGrounded, velocity,
    /// slopeLimit, stepOffset and skinWidth, all part of Unity's CharacterController, do not exist
    /// here.
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        internal override ColliderShape GetWorldShape()
        {
            return ColliderShape.CapsuleFrom(transform, center, radius, height, 1);
        }
    }

    /// <summary>A sphere, an oriented box or a capsule in world space, with the tests that queries and triggers need.</summary>
    internal struct ColliderShape
    {
        public const int SphereKind = 0;
        public const int BoxKind = 1;
        public const int CapsuleKind = 2;

        public int kind;
        public Vector3 center;
        public float radius;
        public Quaternion rotation;
        public Vector3 halfExtents;
        public Vector3 p0;
        public Vector3 p1;

        public static ColliderShape Sphere(Vector3 center, float radius)
        {
            ColliderShape s = new ColliderShape();
            s.kind = SphereKind;
            s.center = center;
            s.radius = radius;
            s.rotation = Quaternion.identity;
            return s;
        }

        public static ColliderShape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            ColliderShape s = new ColliderShape();
            s.kind = BoxKind;
            s.center = center;
            s.rotation = rotation;
            s.halfExtents = halfExtents;
            return s;
        }

        public static ColliderShape CapsuleFrom(Transform t, Vector3 localCenter, float radius, float height, int direction)
        {
            Vector3 scale = t.lossyScale;
            Vector3 axis;
            float axisScale;
            float radiusScale;
            if (direction == 0)
            {
                axis = Vector3.right;
                axisScale = Math.Abs(scale.x);
                radiusScale = Collider.MaxAbs(scale.y, scale.z);
            }
            else if (direction == 2)
            {
                axis = Vector3.forward;
                axisScale = Math.Abs(scale.z);
                radiusScale = Collider.MaxAbs(scale.x, scale.y);
            }
            else
            {
                axis = Vector3.up;
                axisScale = Math.Abs(scale.y);
                radiusScale = Collider.MaxAbs(scale.x, scale.z);
            }
            float r = Math.Abs(radius) * radiusScale;
            float halfSegment = Math.Max(0f, Math.Abs(height) * axisScale * 0.5f - r);
            Vector3 c = t.TransformPoint(localCenter);
            Vector3 worldAxis = t.rotation * axis;
            ColliderShape s = new ColliderShape();
            s.kind = CapsuleKind;
            s.center = c;
            s.radius = r;
            s.rotation = t.rotation;
            s.p0 = c - worldAxis * halfSegment;
            s.p1 = c + worldAxis * halfSegment;
            return s;
        }

        public Bounds GetBounds()
        {
            if (kind == BoxKind)
            {
                Vector3 ax = rotation * new Vector3(halfExtents.x, 0f, 0f);
                Vector3 ay = rotation * new Vector3(0f, halfExtents.y, 0f);
                Vector3 az = rotation * new Vector3(0f, 0f, halfExtents.z);
                Vector3 ext = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(center, ext * 2f);
            }
            if (kind == CapsuleKind)
            {
                Vector3 r = new Vector3(radius, radius, radius);
                Bounds b = new Bounds();
                b.SetMinMax(Vector3.Min(p0, p1) - r, Vector3.Max(p0, p1) + r);
                return b;
            }
            return new Bounds(center, new Vector3(radius, radius, radius) * 2f);
        }

        /// <summary>The point of the shape closest to p (p itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (kind == BoxKind)
            {
                Vector3 local = Quaternion.Inverse(rotation) * (p - center);
                local = new Vector3(
                    Mathf.Clamp(local.x, -halfExtents.x, halfExtents.x),
                    Mathf.Clamp(local.y, -halfExtents.y, halfExtents.y),
                    Mathf.Clamp(local.z, -halfExtents.z, halfExtents.z));
                return center + rotation * local;
            }
            Vector3 core = kind == CapsuleKind ? ClosestOnSegment(p0, p1, p) : center;
            Vector3 d = p - core;
            float dist = d.magnitude;
            if (dist <= radius)
            {
                return p;
            }
            return core + d / dist * radius;
        }

        public float DistanceTo(Vector3 p)
        {
            return (ClosestPoint(p) - p).magnitude;
        }

        /// <summary>Whether two shapes overlap (touching counts).</summary>
        public static bool Overlap(ColliderShape a, ColliderShape b)
        {
            if (a.kind == BoxKind && b.kind == BoxKind)
            {
                return BoxesOverlap(a, b);
            }
            if (a.kind == BoxKind)
            {
                ColliderShape swap = a;
                a = b;
                b = swap;
            }
            // a is a sphere or capsule: compare its core (point or segment) with b, widened by a's radius.
            if (a.kind == SphereKind)
            {
                return b.DistanceTo(a.center) <= a.radius;
            }
            if (b.kind == SphereKind)
            {
                return (ClosestOnSegment(a.p0, a.p1, b.center) - b.center).magnitude <= a.radius + b.radius;
            }
            if (b.kind == CapsuleKind)
            {
                return SegmentDistance(a.p0, a.p1, b.p0, b.p1) <= a.radius + b.radius;
            }
            // Capsule against box: sample the capsule's segment.
            const int samples = 9;
            for (int i = 0; i < samples; i++)
            {
                Vector3 p = Vector3.LerpUnclamped(a.p0, a.p1, i / (float)(samples - 1));
                if (b.DistanceTo(p) <= a.radius)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool BoxesOverlap(ColliderShape a, ColliderShape b)
        {
            Vector3[] axesA = { a.rotation * Vector3.right, a.rotation * Vector3.up, a.rotation * Vector3.forward };
            Vector3[] axesB = { b.rotation * Vector3.right, b.rotation * Vector3.up, b.rotation * Vector3.forward };
            Vector3 d = b.center - a.center;
            for (int i = 0; i < 3; i++)
            {
                if (Separated(axesA[i], d, a, axesA, b, axesB) || Separated(axesB[i], d, a, axesA, b, axesB))
                {
                    return false;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(axesA[i], axesB[j]);
                    if (axis.sqrMagnitude > 1e-6f && Separated(axis.normalized, d, a, axesA, b, axesB))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static bool Separated(Vector3 axis, Vector3 d, ColliderShape a, Vector3[] axesA, ColliderShape b, Vector3[] axesB)
        {
            float ra = a.halfExtents.x * Math.Abs(Vector3.Dot(axesA[0], axis)) + a.halfExtents.y * Math.Abs(Vector3.Dot(axesA[1], axis)) + a.halfExtents.z * Math.Abs(Vector3.Dot(axesA[2], axis));
            float rb = b.halfExtents.x * Math.Abs(Vector3.Dot(axesB[0], axis)) + b.halfExtents.y * Math.Abs(Vector3.Dot(axesB[1], axis)) + b.halfExtents.z * Math.Abs(Vector3.Dot(axesB[2], axis));
            return Math.Abs(Vector3.Dot(d, axis)) > ra + rb;
        }

        /// <summary>
        /// Casts a ray (origin, normalized direction), widened by inflate for sphere casts, against the shape.
        /// Like Unity, a ray that starts inside the shape does not hit it.
        /// </summary>
        public bool Cast(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (kind == BoxKind)
            {
                return CastBox(origin, direction, inflate, out distance, out normal);
            }
            if (kind == SphereKind)
            {
                return CastSphere(center, radius + inflate, origin, direction, out distance, out normal);
            }
            return CastCapsule(origin, direction, inflate, out distance, out normal);
        }

        private bool CastBox(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Quaternion inverse = Quaternion.Inverse(rotation);
            Vector3 o = inverse * (origin - center);
            Vector3 d = inverse * direction;
            // Widening each half-extent by inflate gives a bigger box with square corners, whereas
            // a real sphere sweep around a box has rounded edges. For example, with inflate 1, a
            // sphere whose centre passes up to about 1.73 from a corner (the square corner's
            // distance, √3) is reported as a hit here, though Unity's SphereCast would miss it.
            Vector3 h = halfExtents + new Vector3(inflate, inflate, inflate);
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i];
                float di = d[i];
                float hi = h[i];
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < -hi || oi > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hi - oi) / di;
                float t2 = (hi - oi) / di;
                float sign = -1f;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                    sign = 1f;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    enterAxis = i;
                    enterSign = sign;
                }
                if (t2 < tExit)
                {
                    tExit = t2;
                }
                if (tEnter > tExit)
                {
                    return false;
                }
            }
            if (enterAxis < 0 || tEnter < 0f)
            {
                return false;
            }
            Vector3 localNormal = Vector3.zero;
            localNormal[enterAxis] = enterSign;
            distance = tEnter;
            normal = rotation * localNormal;
            return true;
        }

        private static bool CastSphere(Vector3 c, float r, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, direction);
            float cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f)
            {
                return false;
            }
            float disc = b * b - cc;
            if (b > 0f || disc < 0f)
            {
                return false;
            }
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                return false;
            }
            distance = t;
            normal = (origin + direction * t - c).normalized;
            return true;
        }

        private bool CastCapsule(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float r = radius + inflate;
            if ((ClosestOnSegment(p0, p1, origin) - origin).magnitude <= r)
            {
                return false;
            }
            bool found = false;
            float best = float.PositiveInfinity;
            float t;
            Vector3 n;
            if (CastSphere(p0, r, origin, direction, out t, out n) && t < best)
            {
                best = t;
                normal = n;
                found = true;
            }
            if (CastSphere(p1, r, origin, direction, out t, out n) && t < best)
            {
                best = t;
                normal = n;
                found = true;
            }
            Vector3 axis = p1 - p0;
            float length = axis.magnitude;
            if (length > 1e-6f)
            {
                axis /= length;
                Vector3 m = origin - p0;
                Vector3 dp = direction - axis * Vector3.Dot(direction, axis);
                Vector3 mp = m - axis * Vector3.Dot(m, axis);
                float qa = Vector3.Dot(dp, dp);
                float qb = 2f * Vector3.Dot(mp, dp);
                float qc = Vector3.Dot(mp, mp) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-8f && disc >= 0f)
                {
                    t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                    float s = Vector3.Dot(m + direction * t, axis);
                    if (t >= 0f && s >= 0f && s <= length && t < best)
                    {
                        best = t;
                        Vector3 point = origin + direction * t;
                        normal = (point - (p0 + axis * s)).normalized;
                        found = true;
                    }
                }
            }
            distance = best;
            return found;
        }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float lengthSqr = Vector3.Dot(ab, ab);
            if (lengthSqr < 1e-12f)
            {
                return a;
            }
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSqr);
            return a + ab * t;
        }

        private static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1;
            Vector3 d2 = q2 - p2;
            Vector3 r = p1 - p2;
            float a = Vector3.Dot(d1, d1);
            float e = Vector3.Dot(d2, d2);
            float f = Vector3.Dot(d2, r);
            float s;
            float t;
            if (a < 1e-12f && e < 1e-12f)
            {
                return r.magnitude;
            }
            if (a < 1e-12f)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2);
                    float denom = a * e - b * b;
                    s = denom != 0f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }
    }
}
