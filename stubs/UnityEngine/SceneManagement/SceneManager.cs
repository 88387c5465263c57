// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene by name. At the end of the
// frame the objects not kept by DontDestroyOnLoad are destroyed and EngineStandIn.SceneBuilder, which the
// player sets, builds the scene's objects.
// Written from the callers in src/, not from Unity.

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_name;
        public string name { get { return m_name; } }
        public bool IsValid() { return m_name != null; }
    }

    public static class SceneManager
    {
        static string s_active = "";

        internal static void SetActive(string name) { s_active = name; }
        public static Scene GetActiveScene() { return new Scene { m_name = s_active }; }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineStandIn.RequestScene(sceneName, mode == LoadSceneMode.Additive); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineStandIn.RequestScene(sceneName, mode == LoadSceneMode.Additive); }
    }
}
