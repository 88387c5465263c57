// Stand-in for the Unity engine (UnityEngine): written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class Component : Object { public GameObject gameObject { get; internal set; } public Transform transform { get { return gameObject == null ? null : gameObject.transform; } } }
}
