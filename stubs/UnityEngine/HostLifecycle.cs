// Stand-in for the Unity player loop: message methods found by name (most-derived only), activation, Start and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        private struct PendingDestroy
        {
            public Object target;
            public double time;
        }

        private static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        // The methods of that name declared by the most-derived type that declares one (never the engine's own classes).
        private static MethodInfo[] FindMethods(Type type, string name)
        {
            MethodInfo[] methods;
            if (methodCache.TryGetValue((type, name), out methods))
            {
                return methods;
            }
            methods = new MethodInfo[0];
            for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
            {
                List<MethodInfo> declared = new List<MethodInfo>();
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length <= 1)
                    {
                        declared.Add(method);
                    }
                }
                if (declared.Count > 0)
                {
                    methods = declared.ToArray();
                    break;
                }
            }
            methodCache[(type, name)] = methods;
            return methods;
        }

        private static MethodInfo ChooseMethod(MethodInfo[] methods, object value, bool hasValue)
        {
            MethodInfo withoutParameter = null;
            foreach (MethodInfo method in methods)
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 0)
                {
                    withoutParameter = method;
                }
                else if (hasValue && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
                {
                    return method;
                }
            }
            if (withoutParameter != null)
            {
                return withoutParameter;
            }
            foreach (MethodInfo method in methods)
            {
                if (!hasValue && method.GetParameters().Length == 1)
                {
                    return method;
                }
            }
            return null;
        }

        private static object Call(MonoBehaviour behaviour, string name, object value, bool hasValue, out bool found)
        {
            MethodInfo method = ChooseMethod(FindMethods(behaviour.GetType(), name), value, hasValue);
            found = method != null;
            if (method == null)
            {
                return null;
            }
            object[] arguments;
            if (method.GetParameters().Length == 0)
            {
                arguments = null;
            }
            else
            {
                Type parameterType = method.GetParameters()[0].ParameterType;
                object argument = value;
                if (argument == null && parameterType.IsValueType)
                {
                    argument = Activator.CreateInstance(parameterType);
                }
                arguments = new object[] { argument };
            }
            try
            {
                return method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, behaviour);
                return null;
            }
        }

        private static void CallMessage(MonoBehaviour behaviour, string name)
        {
            bool found;
            object result = Call(behaviour, name, null, false, out found);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && behaviour.onEnableCalled)
            {
                StartRoutine(behaviour, routine, null);
            }
        }

        private static void CallMessage(MonoBehaviour behaviour, string name, object value)
        {
            bool found;
            Call(behaviour, name, value, true, out found);
        }

        // SendMessage: calls the method on every behaviour of the object that has it; answers whether one had it.
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            if (go.isDestroyed || go.IsAsset)
            {
                return false;
            }
            bool received = false;
            foreach (Component component in go.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if ((object)behaviour == null || behaviour.isDestroyed)
                {
                    continue;
                }
                bool found;
                object result = Call(behaviour, name, value, value != null, out found);
                received |= found;
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    StartRoutine(behaviour, routine, null);
                }
            }
            return received;
        }

        private static bool IsRunning(MonoBehaviour behaviour)
        {
            return behaviour.onEnableCalled && !behaviour.isDestroyed;
        }

        // The running behaviours of the scene, in object creation order.
        private static List<MonoBehaviour> RunningBehaviours()
        {
            // The order comes only from the objects list; Unity promises no order among behaviours
            // apart from its Script Execution Order settings, which this stub does not apply.
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.isDestroyed)
                {
                    continue;
                }
                foreach (Component component in go.components)
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if ((object)behaviour != null && IsRunning(behaviour))
                    {
                        result.Add(behaviour);
                    }
                }
            }
            return result;
        }

        private static void CallOnRunning(string name)
        {
            foreach (MonoBehaviour behaviour in RunningBehaviours())
            {
                if (IsRunning(behaviour) && behaviour.startCalled && FindMethods(behaviour.GetType(), name).Length > 0)
                {
                    CallMessage(behaviour, name);
                }
            }
        }

        // Sends a message without argument to every running behaviour (as the player does with OnApplicationQuit).
        internal static void SendToAll(string name)
        {
            foreach (MonoBehaviour behaviour in RunningBehaviours())
            {
                if (IsRunning(behaviour) && FindMethods(behaviour.GetType(), name).Length > 0)
                {
                    CallMessage(behaviour, name);
                }
            }
        }

        private static void RunPendingStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] starting = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour behaviour in starting)
                {
                    behaviour.startQueued = false;
                    if (IsRunning(behaviour) && !behaviour.startCalled)
                    {
                        behaviour.startCalled = true;
                        CallMessage(behaviour, "Start");
                    }
                }
            }
        }

        internal static void Sync(GameObject go)
        {
            if (deferDepth == 0)
            {
                SyncObject(go);
            }
        }

        internal static void SyncTree(GameObject go)
        {
            if (deferDepth > 0 || go.isDestroyed)
            {
                return;
            }
            SyncObject(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        // Brings the object's behaviours in line with its state: Awake when first active, OnEnable/OnDisable when running changes.
        private static void SyncObject(GameObject go)
        {
            if (go.isDestroyed)
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if ((object)behaviour == null || behaviour.isDestroyed || destroying.Contains(behaviour))
                {
                    continue;
                }
                if (!behaviour.awakeCalled && !go.isDestroyed && !go.IsAsset && go.activeInHierarchy)
                {
                    behaviour.awakeCalled = true;
                    CallMessage(behaviour, "Awake");
                }
                bool shouldRun = behaviour.awakeCalled && !behaviour.isDestroyed && !go.isDestroyed && !go.IsAsset
                    && go.activeInHierarchy && behaviour.enabled;
                if (shouldRun && !behaviour.onEnableCalled)
                {
                    behaviour.onEnableCalled = true;
                    if (!behaviour.startCalled && !behaviour.startQueued)
                    {
                        behaviour.startQueued = true;
                        pendingStarts.Add(behaviour);
                    }
                    CallMessage(behaviour, "OnEnable");
                }
                else if (!shouldRun && behaviour.onEnableCalled)
                {
                    behaviour.onEnableCalled = false;
                    CallMessage(behaviour, "OnDisable");
                }
            }
            if (!go.activeInHierarchy)
            {
                foreach (Component component in go.components)
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if ((object)behaviour != null)
                    {
                        StopAllRoutines(behaviour);
                    }
                }
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            pendingDestroys.Add(new PendingDestroy { target = target, time = Time.scaledTime + delay });
        }

        private static void RunPendingDestroys()
        {
            List<Object> due = new List<Object>();
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                if (pendingDestroys[i].time <= Time.scaledTime + 1e-6)
                {
                    due.Add(pendingDestroys[i].target);
                    pendingDestroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object target in due)
            {
                DestroyNow(target);
            }
        }

        private static readonly HashSet<Object> destroying = new HashSet<Object>(ReferenceEqualityComparer.Instance);

        internal static void DestroyNow(Object target)
        {
            if (target.isDestroyed || destroying.Contains(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            Component component = target as Component;
            if ((object)go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject member in tree)
                {
                    destroying.Add(member);
                }
                foreach (GameObject member in tree)
                {
                    foreach (Component part in member.components.ToArray())
                    {
                        SendDestroyMessages(part);
                    }
                }
                Transform parent = go.transform.parent;
                if ((object)parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                foreach (GameObject member in tree)
                {
                    foreach (Component part in member.components)
                    {
                        part.isDestroyed = true;
                    }
                    member.isDestroyed = true;
                    objects.Remove(member);
                    destroying.Remove(member);
                }
            }
            else if ((object)component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'.", component);
                    return;
                }
                SendDestroyMessages(component);
                component.isDestroyed = true;
                if ((object)component.owner != null)
                {
                    component.owner.components.Remove(component);
                }
            }
            else
            {
                target.isDestroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        private static void SendDestroyMessages(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if ((object)behaviour == null || behaviour.isDestroyed)
            {
                return;
            }
            destroying.Add(behaviour);
            try
            {
                if (behaviour.onEnableCalled)
                {
                    behaviour.onEnableCalled = false;
                    CallMessage(behaviour, "OnDisable");
                }
                if (behaviour.awakeCalled)
                {
                    CallMessage(behaviour, "OnDestroy");
                }
            }
            finally
            {
                destroying.Remove(behaviour);
            }
            StopAllRoutines(behaviour);
            CancelInvokes(behaviour, null);
        }
    }
}
