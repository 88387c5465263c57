// Stand-in for the Unity engine (UnityEngine): the look of an immediate-mode GUI control. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }
}
