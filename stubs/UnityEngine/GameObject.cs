// Stand-in for Unity's GameObject: components, active state, tags, layers, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isPrefabAsset;
        private readonly Transform transformComponent;
        private bool activeSelfValue = true;
        private string tagValue = "Untagged";
        private string goName;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            goName = name;
            transformComponent = new Transform();
            transformComponent.owner = this;
            components.Add(transformComponent);
            UnityHost.RegisterObject(this);
        }

        internal override string GetObjectName()
        {
            return goName;
        }

        internal override void SetObjectName(string value)
        {
            goName = value;
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is stored here; Unity throws UnityException when the tag is not defined in
        /// the Tag Manager.
        /// </summary>
        public string tag
        {
            get { return tagValue; }
            set { tagValue = value; }
        }

        public bool CompareTag(string tag)
        {
            return tagValue == tag;
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue)
                {
                    return false;
                }
                Transform parent = transformComponent.parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            UnityHost.SyncTree(this);
        }

        // True for a prefab asset made by UnityHost.CreatePrefab and everything under it.
        internal bool IsAsset
        {
            get { return transformComponent.root.gameObject.isPrefabAsset; }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return transformComponent;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && (object)GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            UnityHost.FillSerializedFields(component, 0);
            component.owner = this;
            components.Add(component);
            UnityHost.Sync(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            CollectComponents(type, result);
            return result.ToArray();
        }

        public T[] GetComponents<T>()
        {
            return ToArray<T>(GetComponents(typeof(T)));
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component own = GetComponent(type);
            if ((object)own != null)
            {
                return own;
            }
            foreach (Transform child in transformComponent.children)
            {
                Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            CollectInChildren(type, includeInactive, result);
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transformComponent; (object)t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Component found = t.gameObject.GetComponent(type);
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private void CollectComponents(Type type, List<Component> result)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    result.Add(component);
                }
            }
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(type, result);
            foreach (Transform child in transformComponent.children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, result);
            }
        }

        private static T[] ToArray<T>(Component[] found)
        {
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = UnityHost.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
            }
        }

        private bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy)
            {
                return false;
            }
            bool received = UnityHost.SendToObject(this, methodName, parameter);
            foreach (Transform child in transformComponent.children.ToArray())
            {
                received |= child.gameObject.Broadcast(methodName, parameter);
            }
            return received;
        }

        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in UnityHost.SceneObjects())
                {
                    if ((object)go.transform.parent != null || go.name != rootName || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (slash < 0)
                    {
                        return go;
                    }
                    Transform found = go.transform.Find(path.Substring(slash + 1));
                    if ((object)found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// An undefined tag finds nothing and gives null here, whereas Unity throws UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (go.tagValue == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws UnityException instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (go.tagValue == tag && go.activeInHierarchy)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
