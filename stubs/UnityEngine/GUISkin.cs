// Stand-in for the Unity engine (UnityEngine): the styles of the immediate-mode GUI. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class GUISkin
    {
        public GUIStyle button { get; set; } = new GUIStyle();
    }
}
