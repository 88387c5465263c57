// Stand-in for the Unity engine (UnityEngine): a Java class on the device (see AndroidJavaObject). Written from the callers in src/, not from Unity.

namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
