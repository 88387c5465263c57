// Stand-in for the Unity engine (UnityEngine): how an animation or curve goes on past its end. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }
}
