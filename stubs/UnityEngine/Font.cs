// Stand-in for the Unity engine (UnityEngine): a font asset (a name; no glyphs are drawn). Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        // The stand-in font covers every character but the control characters.
        public bool HasCharacter(char c) { return !char.IsControl(c); }
    }
}
