// Stand-in for the Unity engine (UnityEngine): Handheld. No device to shake: vibrations are counted
// (EngineStandIn.Vibrations) so a test can see them.
// Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public static class Handheld
    {
        internal static int s_vibrations;
        public static void Vibrate() { s_vibrations++; }
    }
}
