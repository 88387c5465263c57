// Stand-in for the Unity engine (UnityEngine): a Java object on the device. Written from the callers in src/, not from Unity.
// There is no Java side here: the object keeps its class name and the arguments it was made with,
// and every call answers the default value of the asked type.

using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            arguments = args ?? new object[0];
        }

        internal string className { get; private set; }
        internal object[] arguments { get; private set; }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }

        public void Dispose() { }
    }
}
