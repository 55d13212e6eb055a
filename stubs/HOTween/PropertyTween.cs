// Stand-in for HOTween's property plugins: one field or property of the target, found by name, moved from its start value to its end.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    internal sealed class PropertyTween
    {
        private enum Kind
        {
            Float,
            Int,
            Vector2,
            Vector3,
            Quaternion,
            Color,
            Path
        }

        private readonly string _name;
        private readonly object _value;
        private readonly bool _relative;
        private PropertyInfo _property;
        private FieldInfo _field;
        private Kind _kind;
        private object _start;
        private object _end;
        private PlugVector3Path _path;

        public PropertyTween(string name, object value, bool relative)
        {
            _name = name;
            _value = value;
            _relative = relative;
        }

        /// <summary>
        /// Finds the member on the target. False (with a warning) when it is missing or of a type
        /// that can't be tweened.
        /// </summary>
        public bool Bind(object target)
        {
            Type type = target.GetType();
            Type valueType = null;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            _property = type.GetProperty(_name, flags);
            if (_property != null && _property.CanRead && _property.CanWrite)
            {
                valueType = _property.PropertyType;
            }
            else
            {
                _property = null;
                _field = type.GetField(_name, flags);
                if (_field != null)
                {
                    valueType = _field.FieldType;
                }
            }
            if (valueType == null)
            {
                Debug.LogWarning("HOTween: " + type.Name + " has no property or field \"" + _name + "\" to tween");
                return false;
            }
            if (_value is PlugVector3Path && valueType == typeof(Vector3))
            {
                _kind = Kind.Path;
                _path = (PlugVector3Path)_value;
            }
            else if (valueType == typeof(float))
            {
                _kind = Kind.Float;
            }
            else if (valueType == typeof(int))
            {
                _kind = Kind.Int;
            }
            else if (valueType == typeof(Vector2))
            {
                _kind = Kind.Vector2;
            }
            else if (valueType == typeof(Vector3))
            {
                _kind = Kind.Vector3;
            }
            else if (valueType == typeof(Quaternion))
            {
                _kind = Kind.Quaternion;
            }
            else if (valueType == typeof(Color))
            {
                _kind = Kind.Color;
            }
            else
            {
                // HOTween's plugins also cover other value types, such as Vector4, Rect and
                // string. This stub knows only the kinds listed above and returns false for the
                // rest.
                Debug.LogWarning("HOTween: can't tween \"" + _name + "\" of type " + valueType.Name);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the start value and works out the end value (relative ones are added to the start).
        /// </summary>
        public void Startup(object target)
        {
            _start = Get(target);
            switch (_kind)
            {
                case Kind.Path:
                    _path.Startup((Vector3)_start);
                    _end = _path.End;
                    break;
                case Kind.Float:
                {
                    float v = Convert.ToSingle(_value);
                    _end = _relative ? (float)_start + v : v;
                    break;
                }
                case Kind.Int:
                {
                    int v = Convert.ToInt32(_value);
                    _end = _relative ? (int)_start + v : v;
                    break;
                }
                case Kind.Vector2:
                {
                    Vector2 s = (Vector2)_start;
                    Vector2 v = (Vector2)_value;
                    _end = _relative ? new Vector2(s.x + v.x, s.y + v.y) : v;
                    break;
                }
                case Kind.Vector3:
                {
                    Vector3 s = (Vector3)_start;
                    Vector3 v = (Vector3)_value;
                    _end = _relative ? new Vector3(s.x + v.x, s.y + v.y, s.z + v.z) : v;
                    break;
                }
                case Kind.Quaternion:
                {
                    // A Vector3 given for a rotation holds Euler angles.
                    Quaternion v = _value is Vector3 ? Quaternion.Euler((Vector3)_value) : (Quaternion)_value;
                    _end = _relative ? (Quaternion)_start * v : v;
                    break;
                }
                case Kind.Color:
                {
                    Color s = (Color)_start;
                    Color v = (Color)_value;
                    _end = _relative ? new Color(s.r + v.r, s.g + v.g, s.b + v.b, s.a + v.a) : v;
                    break;
                }
            }
        }

        /// <summary>
        /// How far the value travels: the length used to turn a speed into a duration.
        /// </summary>
        public float Distance()
        {
            switch (_kind)
            {
                case Kind.Path:
                    return _path.Length;
                case Kind.Float:
                    return Math.Abs((float)_end - (float)_start);
                case Kind.Int:
                    return Math.Abs((int)_end - (int)_start);
                case Kind.Vector2:
                {
                    Vector2 s = (Vector2)_start;
                    Vector2 e = (Vector2)_end;
                    return (float)Math.Sqrt((e.x - s.x) * (e.x - s.x) + (e.y - s.y) * (e.y - s.y));
                }
                case Kind.Vector3:
                {
                    Vector3 s = (Vector3)_start;
                    Vector3 e = (Vector3)_end;
                    return (float)Math.Sqrt((e.x - s.x) * (e.x - s.x) + (e.y - s.y) * (e.y - s.y) + (e.z - s.z) * (e.z - s.z));
                }
                case Kind.Quaternion:
                    return Quaternion.Angle((Quaternion)_start, (Quaternion)_end);
                default:
                {
                    Color s = (Color)_start;
                    Color e = (Color)_end;
                    return (float)Math.Sqrt((e.r - s.r) * (e.r - s.r) + (e.g - s.g) * (e.g - s.g)
                        + (e.b - s.b) * (e.b - s.b) + (e.a - s.a) * (e.a - s.a));
                }
            }
        }

        /// <summary>
        /// Sets the member to the value at progress p (0 = start, 1 = end; eases may go beyond).
        /// </summary>
        public void Apply(object target, float p, bool atEnd)
        {
            if (atEnd && _kind != Kind.Path)
            {
                Set(target, _end);
                return;
            }
            switch (_kind)
            {
                case Kind.Path:
                {
                    Vector3 direction;
                    Vector3 point = _path.PointAt(Math.Max(0f, Math.Min(1f, p)), out direction);
                    Set(target, point);
                    Transform transform = target as Transform;
                    if (_path.Orient && transform != null && (direction.x != 0f || direction.y != 0f || direction.z != 0f))
                    {
                        Orient(transform, direction);
                    }
                    break;
                }
                case Kind.Float:
                {
                    float s = (float)_start;
                    Set(target, s + ((float)_end - s) * p);
                    break;
                }
                case Kind.Int:
                {
                    int s = (int)_start;
                    Set(target, (int)Math.Round(s + ((int)_end - s) * p));
                    break;
                }
                case Kind.Vector2:
                {
                    Vector2 s = (Vector2)_start;
                    Vector2 e = (Vector2)_end;
                    Set(target, new Vector2(s.x + (e.x - s.x) * p, s.y + (e.y - s.y) * p));
                    break;
                }
                case Kind.Vector3:
                {
                    Vector3 s = (Vector3)_start;
                    Vector3 e = (Vector3)_end;
                    Set(target, new Vector3(s.x + (e.x - s.x) * p, s.y + (e.y - s.y) * p, s.z + (e.z - s.z) * p));
                    break;
                }
                case Kind.Quaternion:
                    Set(target, Slerp((Quaternion)_start, (Quaternion)_end, p));
                    break;
                case Kind.Color:
                {
                    Color s = (Color)_start;
                    Color e = (Color)_end;
                    Set(target, new Color(s.r + (e.r - s.r) * p, s.g + (e.g - s.g) * p,
                        s.b + (e.b - s.b) * p, s.a + (e.a - s.a) * p));
                    break;
                }
            }
        }

        /// <summary>
        /// Turns the transform to face along the path, keeping the locked axes' angles.
        /// </summary>
        private void Orient(Transform transform, Vector3 direction)
        {
            Vector3 angles = Quaternion.LookRotation(direction).eulerAngles;
            Vector3 current = transform.eulerAngles;
            Axis locked = _path.LockedAxes;
            if ((locked & Axis.X) != 0)
            {
                angles.x = current.x;
            }
            if ((locked & Axis.Y) != 0)
            {
                angles.y = current.y;
            }
            if ((locked & Axis.Z) != 0)
            {
                angles.z = current.z;
            }
            transform.rotation = Quaternion.Euler(angles);
        }

        /// <summary>
        /// Spherical interpolation along the shorter arc; p outside 0..1 goes past the ends.
        /// </summary>
        private static Quaternion Slerp(Quaternion a, Quaternion b, float p)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0f)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa;
            float wb;
            if (dot > 0.9995f)
            {
                wa = 1f - p;
                wb = p;
            }
            else
            {
                double theta = Math.Acos(Math.Min(1f, dot));
                double sin = Math.Sin(theta);
                wa = (float)(Math.Sin((1f - p) * theta) / sin);
                wb = (float)(Math.Sin(p * theta) / sin);
            }
            float x = wa * a.x + wb * b.x;
            float y = wa * a.y + wb * b.y;
            float z = wa * a.z + wb * b.z;
            float w = wa * a.w + wb * b.w;
            float n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion(x / n, y / n, z / n, w / n);
        }

        private object Get(object target)
        {
            return _property != null ? _property.GetValue(target, null) : _field.GetValue(target);
        }

        private void Set(object target, object value)
        {
            if (_property != null)
            {
                _property.SetValue(target, value, null);
            }
            else
            {
                _field.SetValue(target, value);
            }
        }
    }
}
