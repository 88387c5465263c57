// Stand-in for the Unity engine (UnityEngine.UI): a text label; keeps its text and font.
// Written from the callers in src/, not from Unity.

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }
}
