// Stand-in for UnityEngine.Time (Unity is not here; see README). Simulated: a frame is 1/60 s.
namespace UnityEngine
{
    public static class Time
    {
        internal static double scaledTime, unscaledTimeD, scaledDelta;
        internal static int frames;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : (float)scaledDelta; } }
        public static float unscaledDeltaTime { get { return frames == 0 ? 0f : 1f / 60f; } }
        /// <summary>
        /// This ignores inFixedStep, so inside a fixed step it still gives the frame's time; Unity
        /// gives Time.fixedTime there.
        /// </summary>
        public static float time { get { return (float)scaledTime; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        /// <summary>
        /// These are simulated seconds equal to unscaledTime; Unity gives real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTimeD; } }
        public static int frameCount { get { return frames; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

        internal static void Advance()
        {
            frames++;
            scaledDelta = scale / 60.0;
            scaledTime += scaledDelta;
            unscaledTimeD = frames / 60.0;
        }

        internal static void Reset()
        {
            scaledTime = unscaledTimeD = scaledDelta = 0;
            frames = 0;
            inFixedStep = false;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
