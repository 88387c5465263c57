// Stand-in for the Unity engine (UnityEngine): written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public struct Quaternion { public float x, y, z, w; }
}
