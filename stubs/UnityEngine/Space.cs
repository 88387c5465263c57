// Stand-in for the Unity engine (UnityEngine): Space, the frame Transform.Translate/Rotate work in.
// Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }
}
