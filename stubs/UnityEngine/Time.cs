// Stand-in for Unity's engine: Time, the clock of the player loop (EngineHost).
namespace UnityEngine
{
    /// <summary>
    /// Every frame lasts EngineHost.FrameStep seconds.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => EngineHost.FrameStep;

        public static float unscaledDeltaTime => EngineHost.FrameStep;

        public static float smoothDeltaTime => EngineHost.FrameStep;

        /// <summary>Seconds since the start (or the last EngineHost.Reset) at the current frame.</summary>
        public static float time => (float)EngineHost.TimeNow;
    }
}
