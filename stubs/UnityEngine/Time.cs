// Stand-in for the Unity engine (UnityEngine.Time): game time driven by EngineHost at a fixed step, so a run
// is repeatable; realtimeSinceStartup is that same clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        private static double levelLoadTime;

        // Unity's default physics step.
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime
        {
            get { return EngineHost.FrameTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return EngineHost.FrameTime; }
        }

        public static float time
        {
            get { return (float)now; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(now - levelLoadTime); }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)now; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            now += step;
            frameCount++;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = now;
        }

        internal static void Reset()
        {
            now = 0;
            levelLoadTime = 0;
            frameCount = 0;
        }
    }
}
