// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene by name. At the end of the
// frame the objects not kept by DontDestroyOnLoad are destroyed and EngineStandIn.SceneBuilder, which the
// player sets, builds the scene's objects.
// Written from the callers in src/, not from Unity.

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineStandIn.RequestScene(sceneName); }
    }
}
