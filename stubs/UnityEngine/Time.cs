// Stand-in for the Unity engine's Time: virtual time, a fixed step per frame, so runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        static float s_deltaTime, s_fixedDeltaTime = 0.02f;
        internal static bool inFixedStep;

        public static float deltaTime { get { return inFixedStep ? s_fixedDeltaTime : s_deltaTime; } }
        public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value; } }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Inside a fixed step this still gives the frame's time, unlike Unity, which gives the
        /// fixed-step time there.
        /// </summary>
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            s_deltaTime = step * timeScale;
            time += s_deltaTime;
        }

        internal static void Reset()
        {
            time = s_deltaTime = 0f;
            timeScale = 1f;
            s_fixedDeltaTime = 0.02f;
        }
    }
}
