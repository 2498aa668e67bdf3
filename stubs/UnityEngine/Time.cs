// Stand-in for Unity's engine (UnityEngine): Time, advanced by EngineHost.Frame (not by the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime;

        public static float time => (float)s_Time;
        public static float realtimeSinceStartup => (float)s_Unscaled;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Fixed at Unity's default; Unity lets scripts set it, this stub does not.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
