// Stand-in for HOTween's PlugVector3Path: moves a Vector3 along a polyline by distance, optionally facing along it.
using System;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
    public class PlugVector3Path
    {
        private readonly Vector3[] _nodes;
        private Vector3[] _points;
        private float[] _lengths;
        private float _length;

        internal bool Orient { get; private set; }
        internal Axis LockedAxes { get; private set; }

        /// <summary>
        /// Curved paths are followed as straight segments between the nodes.
        /// </summary>
        public PlugVector3Path(Vector3[] path, PathType pathType)
        {
            _nodes = path ?? new Vector3[0];
        }

        public PlugVector3Path OrientToPath(bool orient)
        {
            Orient = orient;
            return this;
        }

        /// <summary>
        /// Faces along the path while keeping the rotation about the given axes as it is.
        /// </summary>
        public PlugVector3Path OrientToPath(Axis lockRotationAxis)
        {
            Orient = true;
            LockedAxes = lockRotationAxis;
            return this;
        }

        internal float Length
        {
            get { return _length; }
        }

        /// <summary>
        /// The path starts where the target stands when the tween starts, then runs through the nodes.
        /// </summary>
        internal void Startup(Vector3 current)
        {
            _points = new Vector3[_nodes.Length + 1];
            _points[0] = current;
            for (int i = 0; i < _nodes.Length; i++)
            {
                _points[i + 1] = _nodes[i];
            }
            _lengths = new float[_points.Length - 1];
            _length = 0f;
            for (int i = 0; i < _lengths.Length; i++)
            {
                _lengths[i] = Distance(_points[i], _points[i + 1]);
                _length += _lengths[i];
            }
        }

        internal Vector3 End
        {
            get { return _points[_points.Length - 1]; }
        }

        /// <summary>
        /// The point at the given fraction of the path's length, and the direction of travel there
        /// (zero when the path has no length).
        /// </summary>
        internal Vector3 PointAt(float fraction, out Vector3 direction)
        {
            direction = new Vector3(0f, 0f, 0f);
            if (_lengths.Length == 0)
            {
                return _points[0];
            }
            if (fraction >= 1f)
            {
                direction = SegmentDirection(_lengths.Length - 1);
                return End;
            }
            float distance = fraction * _length;
            int segment = 0;
            while (segment < _lengths.Length - 1 && distance > _lengths[segment])
            {
                distance -= _lengths[segment];
                segment++;
            }
            direction = SegmentDirection(segment);
            Vector3 a = _points[segment];
            Vector3 b = _points[segment + 1];
            float s = _lengths[segment] > 0f ? distance / _lengths[segment] : 0f;
            return new Vector3(a.x + (b.x - a.x) * s, a.y + (b.y - a.y) * s, a.z + (b.z - a.z) * s);
        }

        /// <summary>
        /// The direction of the segment, or of the nearest segment with a length (ahead first).
        /// </summary>
        private Vector3 SegmentDirection(int segment)
        {
            for (int i = segment; i < _lengths.Length; i++)
            {
                if (_lengths[i] > 0f)
                {
                    return Direction(i);
                }
            }
            for (int i = segment - 1; i >= 0; i--)
            {
                if (_lengths[i] > 0f)
                {
                    return Direction(i);
                }
            }
            return new Vector3(0f, 0f, 0f);
        }

        private Vector3 Direction(int segment)
        {
            Vector3 a = _points[segment];
            Vector3 b = _points[segment + 1];
            float l = _lengths[segment];
            return new Vector3((b.x - a.x) / l, (b.y - a.y) / l, (b.z - a.z) / l);
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            float dx = b.x - a.x;
            float dy = b.y - a.y;
            float dz = b.z - a.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
