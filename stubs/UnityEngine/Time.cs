// Stand-in for the Unity engine (UnityEngine): Time. Game time advances by a fixed step each frame the
// frame runner runs (EngineStandIn.FrameStep, scaled by timeScale); realtimeSinceStartup counts the
// unscaled steps, so runs are repeatable.
// Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public static class Time
    {
        static float s_time, s_unscaledTime, s_deltaTime, s_unscaledDeltaTime;
        static int s_frameCount;
        internal static bool s_inFixedUpdate;
        static float s_timeScale = 1f;

        public static float time { get { return s_time; } }
        public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return s_unscaledTime; } }
        public static float fixedDeltaTime { get; set; }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0f ? 0f : value; } }

        static Time() { fixedDeltaTime = 0.02f; }

        internal static void BeginFrame(float step)
        {
            s_frameCount++;
            s_unscaledDeltaTime = step;
            s_deltaTime = step * s_timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += step;
        }

        internal static void Reset()
        {
            s_time = s_unscaledTime = s_deltaTime = s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            s_timeScale = 1f;
            fixedDeltaTime = 0.02f;
            s_inFixedUpdate = false;
        }
    }
}
