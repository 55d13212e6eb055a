// Stand-in for Unity's Object: identity, lifetime (Destroy), null comparison of destroyed objects, Instantiate and FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private int instanceId;
        private string objectName = "";
        internal bool isDestroyed;

        public Object()
        {
            // IDs count up from 1 for each object made, so they are never negative in this stub,
            // unlike Unity, which gives objects made at run time negative IDs.
            instanceId = ++nextInstanceId;
        }

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName()
        {
            return objectName;
        }

        internal virtual void SetObjectName(string value)
        {
            objectName = value;
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        // A field-for-field copy with its own identity (Instantiate of an asset that is not a GameObject).
        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            copy.isDestroyed = false;
            return copy;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if (other != null && (object)otherObject == null)
            {
                return false;
            }
            return CompareObjects(this, otherObject);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        private static bool CompareObjects(Object a, Object b)
        {
            bool aIsNull = (object)a == null;
            bool bIsNull = (object)b == null;
            if (aIsNull && bIsNull)
            {
                return true;
            }
            if (bIsNull)
            {
                return a.isDestroyed;
            }
            if (aIsNull)
            {
                return b.isDestroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return CompareObjects(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !CompareObjects(a, b);
        }

        public static implicit operator bool(Object obj)
        {
            return !CompareObjects(obj, null);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null)
            {
                return;
            }
            UnityHost.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if ((object)obj == null)
            {
                return;
            }
            // allowDestroyingAssets goes no further than this method, unlike Unity, which destroys
            // an asset only when that flag is true.
            UnityHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component component = target as Component;
            if ((object)component != null)
            {
                go = component.gameObject;
            }
            // As in Unity, only a root object is kept; a child goes with its parent.
            if ((object)go != null && (object)go.transform.parent == null)
            {
                go.keepOnLoad = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            return UnityHost.CloneObject(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return UnityHost.CloneObject(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)UnityHost.CloneObject(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                }
                foreach (Component component in go.components)
                {
                    if (!component.isDestroyed && type.IsInstanceOfType(component))
                    {
                        result.Add(component);
                    }
                }
            }
            return result.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }
    }
}
