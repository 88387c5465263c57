// Stand-in for the Unity engine (UnityEngine): the phone itself. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public static class Handheld
    {
        // Times the phone was asked to vibrate (there is no vibrator here).
        public static int vibrations { get; private set; }

        public static void Vibrate() { vibrations++; }
    }
}
