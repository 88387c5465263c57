// Stand-in for the Unity engine (UnityEngine): load state of a clip's sample data. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }
}
