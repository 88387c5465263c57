// Stand-in for the Unity engine (UnityEngine): the kind of an Animator parameter. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Bool = 4,
        Trigger = 9
    }
}
