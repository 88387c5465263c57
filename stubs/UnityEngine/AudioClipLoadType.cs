// Stand-in for the Unity engine (UnityEngine): how a clip's samples are kept. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public enum AudioClipLoadType
    {
        DecompressOnLoad = 0,
        CompressedInMemory = 1,
        Streaming = 2
    }
}
