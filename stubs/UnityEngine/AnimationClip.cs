// Stand-in for the Unity engine (UnityEngine): an animation asset: a name, a length and how it wraps; no curves are played.
// Written from the callers in src/, not from Unity. A placeholder clip lasts DefaultLength seconds.

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public const float DefaultLength = 1f;

        float m_Length = DefaultLength;

        public AnimationClip() { }

        public float length { get { return m_Length; } set { m_Length = value < 0f ? 0f : value; } }
        public WrapMode wrapMode { get; set; }
    }
}
