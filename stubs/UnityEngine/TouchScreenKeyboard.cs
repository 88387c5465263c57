// Stand-in for the Unity engine (UnityEngine): the on-screen keyboard. Written from the callers in src/, not from Unity.
// Open gives a keyboard holding the text; the player types into the open keyboard (current) by setting
// text, and ends it with Finish (done, or canceled).

namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        string m_Text;

        TouchScreenKeyboard(string text, TouchScreenKeyboardType type)
        {
            m_Text = text ?? "";
            keyboardType = type;
            active = true;
        }

        // The keyboard opened last, while it is open.
        public static TouchScreenKeyboard current { get; private set; }


        public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return Open(text, keyboardType, autocorrection, multiline, false, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text, keyboardType, autocorrection, multiline, secure, false, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) { return Open(text, keyboardType, autocorrection, multiline, secure, alert, ""); }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            if (current != null) current.active = false;
            TouchScreenKeyboard k = new TouchScreenKeyboard(text, keyboardType);
            current = k;
            return k;
        }

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public TouchScreenKeyboardType keyboardType { get; private set; }
        public bool active { get; set; }
        public bool done { get; private set; }
        public bool wasCanceled { get; private set; }

        // Closes the keyboard as the person would: with done, or with cancel.
        public void Finish(bool canceled)
        {
            done = true;
            wasCanceled = canceled;
            active = false;
            if (current == this) current = null;
        }
    }
}
