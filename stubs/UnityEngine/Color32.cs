// Stand-in for the Unity engine (UnityEngine): written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public struct Color32 { public byte r, g, b, a; }
}
