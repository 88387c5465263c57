// Stand-in for the Unity engine (UnityEngine): a character rig asset (a name only). Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class Avatar : Object
    {
    }
}
