// Stand-in for the Unity player loop: the host API (scenes, resources, prefabs, input) and the fixed-step frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        public const float FrameTime = 0.02f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static int deferDepth;
        private static bool inFrame;
        private static double fixedAccumulator;

        public static event Action FixedStep;

        public static bool QuitRequested { get; set; }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.isDestroyed && (object)go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            scenes.Clear();
            resources.Clear();
            pendingLoads.Clear();
            pendingDestroys.Clear();
            pendingStarts.Clear();
            invokes.Clear();
            coroutines.Clear();
            deferDepth = 0;
            inFrame = false;
            fixedAccumulator = 0.0;
            QuitRequested = false;
            Input.Reset();
            Screen.widthValue = 1280;
            Screen.heightValue = 720;
            Time.Reset();
            Application.loadedLevelIndex = -1;
            Application.loadedLevelNameValue = "";
            PlayerPrefs.Unload();
            Random.ResetSeed();
            PhysicsTriggers.Clear();
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        internal static Object FindResource(string path)
        {
            Object asset;
            if (resources.TryGetValue(path, out asset) && !asset.isDestroyed)
            {
                return asset;
            }
            return null;
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.isPrefabAsset = true;
            return prefab;
        }

        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
                if (deferDepth == 0)
                {
                    foreach (GameObject go in objects.ToArray())
                    {
                        SyncObject(go);
                    }
                }
            }
        }

        public static void SetMouse(Vector3 position, bool leftButtonDown)
        {
            Input.mousePositionValue = position;
            Input.mouseHeld = leftButtonDown;
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysPressed.Add(key);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                Time.frames++;
                // Each frame adds exactly FrameTime, so a frame lasts 0.02 s however long the code
                // takes, unlike Unity's measured frame times. At timeScale 1 the accumulator gains
                // 0.02 and runs one fixed step per frame. At timeScale 0.5 it gains 0.01, so it
                // runs one fixed step every second frame.
                Time.unscaledTimeValue += FrameTime;
                Time.frameDelta = FrameTime * Time.timeScale;
                Time.scaledTime += Time.frameDelta;
                Input.BeginFrame();

                RunPendingStarts();
                fixedAccumulator += Time.frameDelta;
                while (fixedAccumulator >= FrameTime - 1e-6)
                {
                    fixedAccumulator -= FrameTime;
                    Time.inFixedStep = true;
                    try
                    {
                        CallOnRunning("FixedUpdate");
                        Action fixedStep = FixedStep;
                        if (fixedStep != null)
                        {
                            try
                            {
                                fixedStep();
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                        ResumeCoroutines(CoroutinePhase.Fixed);
                    }
                    finally
                    {
                        Time.inFixedStep = false;
                    }
                }
                RunPendingStarts();
                CallOnRunning("Update");
                RunInvokes();
                ResumeCoroutines(CoroutinePhase.Frame);
                CallOnRunning("LateUpdate");
                ResumeCoroutines(CoroutinePhase.EndOfFrame);
                RunPendingDestroys();
                RunPendingLoads();
            }
            finally
            {
                inFrame = false;
            }
        }

        internal static void RegisterObject(GameObject go)
        {
            objects.Add(go);
        }

        // The live scene objects (not destroyed, not prefab assets), in creation order.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> result = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
            {
                if (!go.isDestroyed && !go.IsAsset)
                {
                    result.Add(go);
                }
            }
            return result;
        }
    }
}
