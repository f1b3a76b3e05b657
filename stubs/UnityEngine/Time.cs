// Stands in for UnityEngine.Time: a fixed frame of EngineHost.FrameTime, scaled by timeScale (a change shows from the next frame).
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

        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        /// <summary>Scaled time at the start of this frame.</summary>
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame() => deltaTime = EngineHost.FrameTime * s_timeScale;

        internal static void Advance()
        {
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_timeScale = 1f;
            deltaTime = EngineHost.FrameTime;
            time = 0;
            frameCount = 0;
        }
    }
}
