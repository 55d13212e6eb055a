// Stand-in for Unity's Time: the clock of UnityHost's fixed-step frame loop.
namespace UnityEngine
{
    public static class Time
    {
        internal static double scaledTime;
        internal static double unscaledTimeValue;
        internal static double levelLoadTime;
        internal static float frameDelta;
        internal static bool inFixedStep;
        internal static int frames;
        private static float scale = 1f;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float unscaledDeltaTime
        {
            get { return frames == 0 ? 0f : UnityHost.FrameTime; }
        }

        public static float time
        {
            get { return (float)scaledTime; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledTimeValue; }
        }

        public static float realtimeSinceStartup
        {
            // This is the simulated clock, which advances FrameTime on each Step, and not real
            // wall-clock time as in Unity.
            get { return (float)unscaledTimeValue; }
        }

        /// <summary>
        /// It is fixed at UnityHost.FrameTime and has no setter, whereas Unity lets code set it.
        /// </summary>
        public static float fixedDeltaTime
        {
            get { return UnityHost.FrameTime; }
        }

        public static int frameCount
        {
            get { return frames; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            scaledTime = 0.0;
            unscaledTimeValue = 0.0;
            levelLoadTime = 0.0;
            frameDelta = 0f;
            inFixedStep = false;
            frames = 0;
            scale = 1f;
        }
    }
}
