// Stand-in for the Unity engine: UnityEngine.Time. Each frame advances game time by a fixed step
// (1/30 s), and real time with it, so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        internal const float c_step = 1f / 30f;
        static double s_time;
        static double s_levelLoadTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float time { get { return (float)s_time; } }
        public static float unscaledTime { get { return (float)s_time; } }
        public static float realtimeSinceStartup { get { return (float)s_time; } }
        public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = c_step;
            s_time = frameCount * (double)c_step;
        }

        internal static void OnLevelLoaded()
        {
            s_levelLoadTime = s_time;
        }
    }
}
