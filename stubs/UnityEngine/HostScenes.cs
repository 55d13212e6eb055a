// Stand-in for Unity's scene loading: the build scenes the host registered, loaded at the end of the frame (or at once outside one).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        private sealed class SceneEntry
        {
            public int index;
            public string name;
            public Action build;
        }

        private sealed class PendingLoad
        {
            public SceneEntry scene;
            public bool additive;
            public AsyncOperation operation;
        }

        private static readonly SortedDictionary<int, SceneEntry> scenes = new SortedDictionary<int, SceneEntry>();
        private static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();

        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new SceneEntry { index = index, name = name, build = build };
        }

        internal static void RequestLoad(int index, string name, bool additive, AsyncOperation operation)
        {
            SceneEntry scene = null;
            if (name == null)
            {
                scenes.TryGetValue(index, out scene);
            }
            else
            {
                foreach (SceneEntry entry in scenes.Values)
                {
                    if (entry.name == name)
                    {
                        scene = entry;
                        break;
                    }
                }
            }
            if (scene == null)
            {
                Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
                if (operation != null)
                {
                    operation.done = true;
                }
                return;
            }
            PendingLoad load = new PendingLoad { scene = scene, additive = additive, operation = operation };
            if (inFrame)
            {
                pendingLoads.Add(load);
            }
            else
            {
                PerformLoad(load);
            }
        }

        private static void RunPendingLoads()
        {
            while (pendingLoads.Count > 0)
            {
                PendingLoad load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                try
                {
                    PerformLoad(load);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void PerformLoad(PendingLoad load)
        {
            if (!load.additive)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.isDestroyed && (object)go.transform.parent == null && !go.keepOnLoad && !go.isPrefabAsset)
                    {
                        DestroyNow(go);
                    }
                }
            }
            Application.loadedLevelIndex = load.scene.index;
            Application.loadedLevelNameValue = load.scene.name;
            Time.levelLoadTime = Time.scaledTime;
            try
            {
                Build(load.scene.build);
            }
            finally
            {
                if (load.operation != null)
                {
                    load.operation.done = true;
                }
            }
            foreach (MonoBehaviour behaviour in RunningBehaviours())
            {
                if (IsRunning(behaviour) && FindMethods(behaviour.GetType(), "OnLevelWasLoaded").Length > 0)
                {
                    CallMessage(behaviour, "OnLevelWasLoaded", load.scene.index);
                }
            }
        }
    }
}
