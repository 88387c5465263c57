// Stand-in for the Unity engine (UnityEngine): Debug. Each log call writes one line to standard output.
// Written from the callers in src/, not from Unity.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object s_lock = new object();

        static void Write(string kind, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            text = text.Replace("\r\n", " | ").Replace('\n', ' ').Replace('\r', ' ');
            lock (s_lock) Console.Out.WriteLine(kind + text);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception == null ? "null" : exception.GetType().FullName + ": " + exception.Message + " " + exception.StackTrace);
        }

        // Nothing is drawn by the stand-in: lines and rays only show in Unity's scene view.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }
}
