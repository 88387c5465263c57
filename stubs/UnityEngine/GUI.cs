// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI of OnGUI. Written from the callers in src/, not from Unity.
// Nothing is drawn. A button answers true once after the player presses a button with that text (Press).

using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly List<string> s_Pressed = new List<string>();

        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Press(string buttonText) { lock (s_Pressed) s_Pressed.Add(buttonText); }

        public static bool Button(Rect position, string text)
        {
            lock (s_Pressed) return s_Pressed.Remove(text);
        }

        // The last text each label showed, by its rect.
        public static readonly Dictionary<Rect, string> labels = new Dictionary<Rect, string>();

        public static void Label(Rect position, string text) { lock (labels) labels[position] = text; }
    }
}
