// Stands in for UnityEngine.Time: a fixed frame of EngineHost.FrameTime, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;

        public static float timeScale
        {
            get => s_timeScale;
            set => s_timeScale = value < 0 ? 0 : value;
        }

        public static float deltaTime => EngineHost.FrameTime * s_timeScale;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        /// <summary>Scaled time at the start of this frame.</summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            time += deltaTime;
            unscaledTime += EngineHost.FrameTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            time = unscaledTime = 0;
            frameCount = 0;
        }
    }
}
