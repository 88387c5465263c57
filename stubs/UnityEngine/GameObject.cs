// Stand-in for the Unity engine (UnityEngine): written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public sealed class GameObject : Object { public Transform transform { get; internal set; } }
}
