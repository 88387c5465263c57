// Stand-in for the Unity engine (UnityEngine): the sound system's settings. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public struct AudioConfiguration
    {
        public int dspBufferSize;
    }
}
