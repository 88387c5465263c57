// Stand-in for the Unity engine (UnityEngine): Screen, the size the player sets (EngineStandIn.ScreenWidth/Height).
// Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public static class Screen
    {
        internal static int s_width = 1280, s_height = 720;
        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
    }
}
