// Stand-in for the Unity engine (UnityEngine): a Java object on the device. Written from the callers in src/, not from Unity.
// There is no Java side here: every call answers the default value of the asked type; a static call is logged (its class
// and method), as Application.OpenURL logs its address.

using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaObject.CallStatic " + m_ClassName + "." + methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }

        public void Dispose() { }
    }
}
