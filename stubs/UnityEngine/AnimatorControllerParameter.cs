// Stand-in for the Unity engine (UnityEngine): one parameter of an Animator. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }
}
