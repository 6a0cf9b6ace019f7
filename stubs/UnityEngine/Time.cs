// Stand-in for the Unity engine: Time, virtual: each EngineLoop frame advances it by 1/targetFrameRate.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_levelLoadTime;
        private static float s_timeScale = 1f;

        /// <summary>Scaled game time at the start of this frame.</summary>
        public static float time => (float)s_time;
        public static float deltaTime { get; internal set; }
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>Virtual as well: the unscaled time of the engine loop.</summary>
        public static float realtimeSinceStartup => (float)s_unscaledTime;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get => s_timeScale;
            set => s_timeScale = value < 0f ? 0f : value;
        }

        internal static void ResetAll()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_levelLoadTime = 0;
            s_timeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
