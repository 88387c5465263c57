// Stand-in for the Unity engine (UnityEngine): the ear of the scene; nothing is heard. Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
