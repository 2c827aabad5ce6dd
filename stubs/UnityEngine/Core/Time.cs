// Stand-in for the Unity engine: deterministic Time (a fixed frame length set by the host).
namespace UnityEngine
{
    public static class Time
    {
        static float m_time, m_unscaled, m_delta, m_unscaledDelta, m_fixedTime, m_timeScale = 1f, m_levelLoad;
        static bool inFixed;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float timeScale { get => m_timeScale; set => m_timeScale = value < 0 ? 0 : value; }
        public static float time => inFixed ? m_fixedTime : m_time;
        public static float deltaTime => inFixed ? fixedDeltaTime : m_delta;
        /// <summary>
        /// This stub gives the raw frame delta, while Unity smooths it.
        /// </summary>
        public static float smoothDeltaTime => m_delta;
        public static float unscaledDeltaTime => m_unscaledDelta;
        public static float unscaledTime => m_unscaled;
        /// <summary>
        /// This stub sums the frame steps instead of reading the real clock as Unity does.
        /// </summary>
        public static float realtimeSinceStartup => m_unscaled;
        public static float fixedTime => m_fixedTime;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float timeSinceLevelLoad => m_time - m_levelLoad;
        public static bool inFixedTimeStep => inFixed;
        public static float captureFramerate { get; set; }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            m_unscaledDelta = step;
            m_unscaled += step;
            m_delta = step * m_timeScale;
            m_time += m_delta;
        }
        internal static void BeginFixed() { m_fixedTime += fixedDeltaTime; inFixed = true; }
        internal static void EndFixed() { inFixed = false; }
        internal static void MarkLevelLoad() { m_levelLoad = m_time; }
        internal static void Reset()
        {
            m_time = m_unscaled = m_delta = m_unscaledDelta = m_fixedTime = m_levelLoad = 0; m_timeScale = 1; frameCount = 0; inFixed = false; fixedDeltaTime = 0.02f;
        }
    }
}
