// Stand-in for the Unity engine (UnityEngine): a sound asset: a name and a length, no samples. Written from the callers in src/, not from Unity.
// A placeholder clip lasts DefaultLength seconds; a test or the player may set length.

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public const float DefaultLength = 5f;

        float m_Length = DefaultLength;

        public AudioClip() { }

        public float length { get { return m_Length; } set { m_Length = value < 0f ? 0f : value; } }

        // Clips are kept as the project imports its songs: compressed in memory.
        public AudioClipLoadType loadType { get; set; } = AudioClipLoadType.CompressedInMemory;

        // There is no sample data to load, so a clip is always ready.
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
    }
}
