// Stand-in for the Android soft-keyboard plugin (AndroidKeyboard): no device is behind it; it keeps the open keyboard's text, the IME composition and the options it is given.
using System;

namespace AndroidKeyboard
{
    // Android's soft-input adjust modes (SOFT_INPUT_ADJUST_*).
    public enum InputAdjustType
    {
        Unspecified = 0x00,
        Resize = 0x10,
        Pan = 0x20,
        Nothing = 0x30,
    }

    // Android's text input flags (InputType.TYPE_TEXT_FLAG_*).
    public enum TYPE_TEXT_FLAG
    {
        NONE = 0,
        CAP_CHARACTERS = 0x1000,
        CAP_WORDS = 0x2000,
        CAP_SENTENCES = 0x4000,
        AUTO_CORRECT = 0x8000,
        AUTO_COMPLETE = 0x10000,
        MULTI_LINE = 0x20000,
        IME_MULTI_LINE = 0x40000,
        NO_SUGGESTIONS = 0x80000,
    }

    // Android's text input variations (InputType.TYPE_TEXT_VARIATION_*).
    public enum TYPE_TEXT_VARIATION
    {
        NORMAL = 0x00,
        URI = 0x10,
        EMAIL_ADDRESS = 0x20,
        SHORT_MESSAGE = 0x40,
        PERSON_NAME = 0x60,
        PASSWORD = 0x80,
        VISIBLE_PASSWORD = 0x90,
    }

    // Options applied to the next keyboard that opens.
    public static class AdditionalOptions
    {
        public static InputAdjustType softInputMode = InputAdjustType.Unspecified;
        public static bool fullScreen;
        public static bool noSuggestions;
        public static bool keepKeyboardOn;
    }

    public static class AdvancedOptions
    {
        public static TYPE_TEXT_FLAG textTypeFlag = TYPE_TEXT_FLAG.NONE;
        public static TYPE_TEXT_VARIATION typeTextVariation = TYPE_TEXT_VARIATION.NORMAL;
    }

    public static class Input
    {
        private static string s_composition = string.Empty;

        // The IME's text not yet committed to the keyboard's text; never null.
        public static string compositionString
        {
            get { return s_composition; }
            set { s_composition = value ?? string.Empty; }
        }
    }

    public class TouchScreenKeyboard
    {
        private static TouchScreenKeyboard s_open;

        // When true the keyboard shows no edit line of its own; the caller draws the text and the composition.
        public static bool hideInput;

        // The keyboard on screen, or null when none is open.
        public static TouchScreenKeyboard instance
        {
            get { return s_open != null && s_open.active ? s_open : null; }
        }

        public string text { get; private set; }

        // Height in screen pixels; this stand-in keyboard covers the lower two fifths of the screen.
        public int Height { get; private set; }

        // True while this keyboard is the one on screen.
        public bool active { get; private set; }

        // One keyboard is on screen at a time: opening a new one closes the last.
        public static TouchScreenKeyboard Open(string text, UnityEngine.TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            if (s_open != null)
                s_open.active = false;

            s_open = new TouchScreenKeyboard();
            s_open.text = text ?? string.Empty;
            s_open.active = true;
            s_open.Height = UnityEngine.Screen.height * 2 / 5;
            AndroidKeyboardManager.Log("open " + keyboardType + (secure ? " secure" : "") + (multiline ? " multiline" : "") + ", placeholder \"" + textPlaceholder + "\"");
            return s_open;
        }
    }

    // Where the plugin's Java side reports keyboard changes; the handlers get whether the change should count as an edit.
    public class KeyboardMessageReceiver
    {
        private static readonly KeyboardMessageReceiver s_instance = new KeyboardMessageReceiver();

        public static KeyboardMessageReceiver instance
        {
            get { return s_instance; }
        }

        public Action<bool> actionUpdate;
        public Action<bool> actionUpdate2;

        // The plugin makes the object its Java side sends to; with no Java side the single instance is all there is.
        public void create()
        {
            AndroidKeyboardManager.Log("receiver ready");
        }
    }

    public static class AndroidKeyboardManager
    {
        private static bool s_logging;

        // The plugin hooks the Android keyboard here; with no device nothing is hooked.
        public static void Install()
        {
            Log("installed");
        }

        public static void EnableLogging(bool enable)
        {
            s_logging = enable;
        }

        public static void ClearComposition()
        {
            Input.compositionString = string.Empty;
        }

        public static void SetHideInput(bool hide)
        {
            TouchScreenKeyboard.hideInput = hide;
        }

        internal static void Log(string message)
        {
            if (s_logging)
                Console.WriteLine("AndroidKeyboard: " + message);
        }
    }
}
