// Stand-in for the Unity engine (UnityEngine): a 2D picture asset (a name; nothing is drawn). Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
