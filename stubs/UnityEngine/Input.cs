// Stand-in for the Unity engine (UnityEngine): Input. Keys, mouse buttons and touches are set by the player
// (EngineStandIn.PressKey/MouseButton/Touch) for the next frame: down in that frame, up in the one after.
// Written from the callers in src/, not from Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly List<KeyCode> s_pendingKeys = new List<KeyCode>();
        internal static readonly List<int> s_pendingButtons = new List<int>();
        internal static readonly List<Touch> s_pendingTouches = new List<Touch>();
        internal static Vector2? s_pendingMouse;
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> s_buttonsDown = new HashSet<int>(), s_buttonsUp = new HashSet<int>();
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_mousePosition;

        internal static void BeginFrame()
        {
            s_keysDown.Clear(); s_keysDown.UnionWith(s_pendingKeys);
            // Buttons that were down in the last frame are reported up in this one unless they are
            // pressed again, so a button is held for one frame only. In Unity a button stays down
            // until it is released and is reported up only then.
            s_buttonsUp.Clear(); s_buttonsUp.UnionWith(s_buttonsDown);
            s_buttonsDown.Clear(); s_buttonsDown.UnionWith(s_pendingButtons);
            s_buttonsUp.ExceptWith(s_buttonsDown);
            s_touches = s_pendingTouches.ToArray();
            if (s_pendingMouse.HasValue) s_mousePosition = new Vector3(s_pendingMouse.Value.x, s_pendingMouse.Value.y, 0f);
            s_pendingKeys.Clear(); s_pendingButtons.Clear(); s_pendingTouches.Clear(); s_pendingMouse = null;
        }

        internal static void Reset()
        {
            s_pendingKeys.Clear(); s_pendingButtons.Clear(); s_pendingTouches.Clear(); s_pendingMouse = null;
            s_keysDown.Clear(); s_buttonsDown.Clear(); s_buttonsUp.Clear();
            s_touches = new Touch[0];
            s_mousePosition = new Vector3(0f, 0f, 0f);
        }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return s_buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return s_buttonsUp.Contains(button); }
        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode { Return = 13, Escape = 27, A = 97, D = 100, S = 115 }
}
