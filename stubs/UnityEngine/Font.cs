// Stand-in for the Unity engine (UnityEngine): a font asset (a name only; no glyphs are made). Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
