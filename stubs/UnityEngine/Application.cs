// Stand-in for the Unity engine (UnityEngine): Application, the app's paths, platform and exit.
// Written from the callers in src/, not from Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        internal static readonly List<string> s_openedUrls = new List<string>();

        public static string persistentDataPath { get { Directory.CreateDirectory(s_persistentDataPath); return s_persistentDataPath; } }
        /// <summary>
        /// Gives the running program's own folder, unlike Unity, where dataPath is the player's
        /// game data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static RuntimePlatform platform { get { return EngineStandIn.Platform; } }
        public static SystemLanguage systemLanguage { get { return EngineStandIn.SystemLanguage; } }
        public static string bundleIdentifier { get { return EngineStandIn.BundleIdentifier; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Never reports ReachableViaCarrierDataNetwork, unlike Unity: any available network
        /// interface counts as local area.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        // No browser here: the address is logged and kept in EngineStandIn.OpenedUrls.
        public static void OpenURL(string url)
        {
            s_openedUrls.Add(url);
            Debug.Log("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            if (EngineStandIn.QuitRequested) return;
            EngineStandIn.Quit();
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { English = 10, Korean = 23, Thai = 36, Vietnamese = 39 }
}
