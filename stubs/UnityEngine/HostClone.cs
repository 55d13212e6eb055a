// Stand-in for Unity's Instantiate: a deep copy of a GameObject hierarchy, its components and their serialized fields, with references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        private const int MaxCopyDepth = 10;
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object CloneObject(Object original, bool setPose, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.isDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if ((object)component != null)
            {
                go = component.gameObject;
            }
            if ((object)go == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            deferDepth++;
            try
            {
                root = CopyTree(go, null, map);
                root.name = go.name + "(Clone)";
                if (setPose)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    Component source = pair.Key as Component;
                    if ((object)source != null && !(source is Transform))
                    {
                        CopyFields(source, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                deferDepth--;
            }
            SyncTree(root);
            return (object)component != null ? map[component] : root;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            if ((object)parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component part in source.components)
            {
                if (part is Transform || part.isDestroyed)
                {
                    continue;
                }
                Component partCopy = (Component)Activator.CreateInstance(part.GetType(), true);
                partCopy.owner = copy;
                copy.components.Add(partCopy);
                map[part] = partCopy;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // Game and plugin scripts copy their public and [SerializeField] fields; the engine's own components copy all their state.
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            Behaviour sourceBehaviour = source as Behaviour;
            if ((object)sourceBehaviour != null)
            {
                ((Behaviour)target).enabled = sourceBehaviour.enabled;
            }
            for (Type type = source.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
            {
                bool engineType = type.Assembly == engineAssembly;
                foreach (FieldInfo field in type.GetFields(FieldFlags))
                {
                    if (engineType || IsSerialized(field))
                    {
                        // A field that is null in the original is written as null into the clone,
                        // also where it is a serialized string, array, list or [Serializable]
                        // class; Unity's Instantiate gives the clone an empty string, array or
                        // list or a new instance of the class in those cases.
                        field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
                    }
                }
            }
        }

        // As Unity's serializer leaves them for a script: no serialized string, array, list or
        // [Serializable] class field is null.
        internal static void FillSerializedFields(object target, int depth)
        {
            for (Type type = target.GetType(); type != null && type.Assembly != engineAssembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(FieldFlags))
                {
                    if (!IsSerialized(field) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    Type fieldType = field.FieldType;
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(target, string.Empty);
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(target, Activator.CreateInstance(fieldType));
                    }
                    else if (depth < MaxCopyDepth && fieldType.IsClass && !fieldType.IsAbstract && fieldType.IsSerializable
                        && !fieldType.IsGenericType && fieldType.Assembly != typeof(object).Assembly
                        && !typeof(Object).IsAssignableFrom(fieldType) && !typeof(Delegate).IsAssignableFrom(fieldType)
                        && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(fieldType);
                        FillSerializedFields(value, depth + 1);
                        field.SetValue(target, value);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a script's serialized field by name, a private [SerializeField] one too, as the data
        /// of a scene file fills it before the script wakes.
        /// </summary>
        public static void SetSerializedField(Object target, string name, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, FieldFlags);
                if (field != null && IsSerialized(field))
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException("No serialized field " + name + " on " + target.GetType().Name);
        }

        private static bool IsEngineBase(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || type == typeof(Transform);
        }

        private static bool IsSerialized(FieldInfo field)
        {
#pragma warning disable SYSLIB0050
            bool notSerialized = (field.Attributes & FieldAttributes.NotSerialized) != 0;
#pragma warning restore SYSLIB0050
            if (field.IsInitOnly || field.IsLiteral || notSerialized)
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object engineObject = value as Object;
            if ((object)engineObject != null)
            {
                Object mapped;
                return map.TryGetValue(engineObject, out mapped) ? mapped : engineObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || depth >= MaxCopyDepth)
            {
                return value;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array array = (Array)value;
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList listCopy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, map, depth + 1));
                }
                return listCopy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly)
            {
                object copy = type.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType)
                {
                    ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (constructor != null)
                    {
                        copy = constructor.Invoke(null);
                    }
                }
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(FieldFlags))
                    {
                        if (type.IsValueType ? !field.IsLiteral : IsSerialized(field))
                        {
                            field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
                        }
                    }
                }
                return copy;
            }
            // Any other script field value, such as a Dictionary, a multidimensional array or an
            // instance of a class without [Serializable], is handed over as the same object, so
            // original and clone share it; Unity does not serialize such fields, and its clone
            // keeps what its own constructor set.
            return value;
        }
    }
}
