// Stand-in for the Unity engine: UnityEngine.Time. Each frame advances real time by a fixed step
// (1/30 s) and game time by that step times timeScale, so runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        internal const float c_step = 1f / 30f;
        static double s_time;
        static double s_scaledSteps;
        static double s_levelLoadTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float time { get { return (float)s_time; } }
        public static float unscaledTime { get { return (float)(frameCount * (double)c_step); } }
        public static float realtimeSinceStartup { get { return (float)(frameCount * (double)c_step); } }
        public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = c_step;
            deltaTime = c_step * timeScale;
            s_scaledSteps += timeScale;
            s_time = s_scaledSteps * c_step;
        }

        internal static void OnLevelLoaded()
        {
            s_levelLoadTime = s_time;
        }
    }
}
