// Stand-in for the Unity engine (UnityEngine): written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public static class Mathf { }
}
