// The start: does the Unity player's part for the game. It points every server setting at 127.0.0.1,
// builds the first scene's objects with the game's own classes (the logo, then the main scene, whose SceneManager
// loads the login), runs frames in real time and carries out a player's typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Player
{
    public class GamePlayer
    {
        public const int DefaultBasePort = 15100;

        readonly TextWriter m_Out;
        readonly Stopwatch m_Clock = new Stopwatch();
        double m_GameSeconds;

        public GamePlayer(TextWriter output)
        {
            m_Out = output;
        }

        public bool QuitRequested { get { return EngineStandIn.QuitRequested; } }

        /// <summary>The settings, then the first scene, the logo.</summary>
        public void Boot(int basePort, string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            EngineStandIn.PersistentDataPath = dataFolder;
            PlayerPrefs.SetString(Server.MasterServerIPKey, "127.0.0.1");
            PlayerPrefs.SetInt(Server.MasterServerPortKey, basePort);
            PlayerPrefs.SetInt(Server.LoginServerPortKey, basePort + 1);
            PlayerPrefs.SetString(Server.AssetURLKey, "http://127.0.0.1:" + (basePort + 3));
            PlayerPrefs.SetString(Server.LogServerIPKey, "127.0.0.1");
            PlayerPrefs.SetInt(Server.LogServerPortKey, basePort + 4);

            // The game's two scenes: the logo, the first, which loads the main scene; the game loads the logo again
            // (GotoLogo) to start over, e.g. after a lost connection.
            EngineStandIn.SceneBuilder = sceneName => { if (sceneName == SceneString.Logo) BuildLogoScene(); else BuildMainScene(); };
            BuildLogoScene();
            m_Clock.Start();
        }

        /// <summary>The logo scene's objects: UI Root with its camera (for the permission dialog) and Logo, which loads the main scene.</summary>
        static void BuildLogoScene()
        {
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            GameObject uiCamera = new GameObject("UICamera");
            uiCamera.transform.parent = uiRoot.transform;
            uiCamera.AddComponent<Camera>();
            uiCamera.AddComponent<UICamera>();
            new GameObject("Logo").AddComponent<Logo>();
        }

        /// <summary>The main scene's objects: UI Root with its camera, the background, and SceneManager (whose Awake loads the login).</summary>
        static void BuildMainScene()
        {
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            uiRoot.AddComponent<UIPanel>();
            GameObject uiCamera = new GameObject("UICamera");
            uiCamera.transform.parent = uiRoot.transform;
            uiCamera.AddComponent<Camera>();
            uiCamera.AddComponent<UICamera>();
            GameObject bg = new GameObject("BG");
            bg.transform.parent = uiRoot.transform;
            bg.AddComponent<UITexture>();
            GameObject upper = new GameObject("UpperUI Root");
            upper.AddComponent<UIRoot>();
            new GameObject("BGCam").AddComponent<Camera>();
            // Tagged the main camera; the name "Main Camera" is the waiting room's camera rig's, which TagetCamera finds by it.
            GameObject mainCamera = new GameObject("Camera");
            mainCamera.AddComponent<Camera>();
            mainCamera.tag = "MainCamera";
            new GameObject("SceneManager").AddComponent<SceneManager>();
        }

        /// <summary>One frame, no sooner than the wall clock allows, so the game's waits last as long as they say.</summary>
        public void RunFrame()
        {
            double ahead = m_GameSeconds - m_Clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            EngineStandIn.RunFrame();
            m_GameSeconds += EngineStandIn.FrameStep;
        }

        public void Wait(double seconds)
        {
            for (double end = m_GameSeconds + seconds; m_GameSeconds < end && !QuitRequested;) RunFrame();
        }

        /// <summary>`until NAME SECONDS`: runs frames until an active object of that name or path is there (at most SECONDS).</summary>
        void Until(string arg)
        {
            int space = arg.LastIndexOf(' ');
            string[] nameTime = space < 0 ? new[] { arg } : new[] { arg.Substring(0, space).TrimEnd(), arg.Substring(space + 1) };
            double seconds = 60;
            if (nameTime.Length > 1 && !double.TryParse(nameTime[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
            {
                m_Out.WriteLine("player: no seconds " + nameTime[1]);
                return;
            }
            double end = m_GameSeconds + seconds;
            while (FindActive(nameTime[0]) == null && !QuitRequested)
            {
                if (m_GameSeconds >= end) { m_Out.WriteLine("player: no active object " + nameTime[0] + " in time"); return; }
                RunFrame();
            }
        }

        /// <summary>Carries out one typed command; false on quit.</summary>
        public bool Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0].ToLowerInvariant())
            {
                case "": break;
                case "quit": EngineStandIn.Quit(); return false;
                case "wait":
                    double seconds;
                    if (double.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) Wait(seconds);
                    else m_Out.WriteLine("player: no seconds " + arg);
                    break;
                case "screen": m_Out.Write(Screen() + "--" + Environment.NewLine); break;
                case "sprite": m_Out.WriteLine("sprite " + arg + ": " + SpriteShown(FindActive(arg))); break;
                case "until": Until(arg); break;
                case "figure": m_Out.WriteLine("figure " + arg + ": " + FigureOf(arg)); break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(arg, true, out key) && Enum.IsDefined(typeof(KeyCode), key)) EngineStandIn.PressKey(key);
                    else m_Out.WriteLine("player: no key " + arg);
                    RunFrame();
                    break;
                case "click":
                    GameObject target = FindActive(arg);
                    if (target == null) m_Out.WriteLine("player: no active object " + arg);
                    else if (UICamera.CoveredBy(target) != null) m_Out.WriteLine("player: " + arg + " is under " + UICamera.CoveredBy(target).name);
                    else if (!UICamera.StandInClick(target)) m_Out.WriteLine("player: " + arg + " is out of a tap's reach");
                    RunFrame();
                    break;
                case "type":
                    string[] nameText = arg.Split(new[] { ' ' }, 2);
                    // "type keyboard TEXT": types into the on-screen keyboard the game opened, and closes it with done.
                    if (nameText[0] == "keyboard" && TouchScreenKeyboard.current != null)
                    {
                        TouchScreenKeyboard.current.text = nameText.Length > 1 ? nameText[1] : string.Empty;
                        TouchScreenKeyboard.current.Finish(false);
                        RunFrame();
                        break;
                    }
                    GameObject field = FindActive(nameText[0]);
                    UIInput input = field == null ? null : field.GetComponentsInChildren<UIInput>().FirstOrDefault();
                    if (input == null) m_Out.WriteLine("player: no input " + nameText[0]);
                    else input.value = nameText.Length > 1 ? nameText[1] : string.Empty;
                    RunFrame();
                    break;
                default: m_Out.WriteLine("player: unknown command " + parts[0]); break;
            }
            return !QuitRequested;
        }

        /// <summary>
        /// An active object by path ("UI Root/LoginWindow/Button") or, failing that, by name; "NAME#N" is the N-th (from 1)
        /// of the active objects of that name or path, in the order of the hierarchy (the rows of a list).
        /// </summary>
        static GameObject FindActive(string name)
        {
            int hash = name.LastIndexOf('#');
            int nth;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth) && nth > 0)
            {
                var all = new List<Transform>();
                foreach (GameObject root in EngineStandIn.AllRootObjects) FindAllByName(root.transform, name.Substring(0, hash), all);
                return nth <= all.Count ? all[nth - 1].gameObject : null;
            }
            GameObject go = GameObject.Find(name);
            if (go != null && go.activeInHierarchy && Reachable(go.transform)) return go;
            for (int pass = 0; pass < 2; pass++)
                foreach (GameObject root in EngineStandIn.AllRootObjects)
                {
                    Transform found = FindByName(root.transform, name, pass == 0);
                    if (found != null) return found.gameObject;
                }
            return go != null && go.activeInHierarchy ? go : null;
        }

        static Transform FindByName(Transform t, string name, bool reachable)
        {
            if (!t.gameObject.activeInHierarchy) return null;
            if ((t.name == name || PathOf(t).EndsWith("/" + name)) && (!reachable || Reachable(t))) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform found = FindByName(t.GetChild(i), name, reachable);
                if (found != null) return found;
            }
            return null;
        }

        static void FindAllByName(Transform t, string name, List<Transform> into)
        {
            if (!t.gameObject.activeInHierarchy) return;
            if (t.name == name || PathOf(t).EndsWith("/" + name)) into.Add(t);
            for (int i = 0; i < t.childCount; i++) FindAllByName(t.GetChild(i), name, into);
        }

        /// <summary>Of objects of one name, a tap finds first one that is seen and whose collider is on (bubbles waiting for their time have it off).</summary>
        static bool Reachable(Transform t)
        {
            Collider collider = Get<Collider>(t);
            return (collider == null || collider.enabled) && UICamera.IsSeen(t.gameObject);
        }

        /// <summary>A component the object has (GetComponent would add one to a placeholder prefab's object).</summary>
        static T Get<T>(Transform t) where T : Component
        {
            T[] found = t.gameObject.GetComponents<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>The sprite an object shows (a judgement, a grade): its name, "-" when not seen (as for the screen) or none.</summary>
        static string SpriteShown(GameObject go)
        {
            UISprite sprite = go == null ? null : Get<UISprite>(go.transform);
            return sprite != null && UICamera.IsSeen(go) && sprite.spriteName.Length > 0 ? sprite.spriteName : "-";
        }

        /// <summary>
        /// The parts a character's figure wears (the object of that name with the game's CharInfo, which keeps the parts
        /// it was dressed in and has them built): figure, hair, face, tunic, pants, shoes and set, by item name, "-" for
        /// none; "-" when there is no such figure.
        /// </summary>
        static string FigureOf(string name)
        {
            var all = new List<Transform>();
            foreach (GameObject root in EngineStandIn.AllRootObjects) FindAllByName(root.transform, name, all);
            CharInfo info = all.Select(t => Get<CharInfo>(t)).FirstOrDefault(c => c != null);
            if (info == null) return "-";
            Func<ItemInfo, string> named = item => item != null ? item.ItemName : "-";
            return info.Figure + ", hair " + named(ItemManager.Item.GetPartsItem(info.Hair)) + ", face " + named(ItemManager.Item.GetPartsItem(info.Face))
                + ", tunic " + named(ItemManager.Item.GetPartsItem(info.Tunic)) + ", pants " + named(ItemManager.Item.GetPartsItem(info.Pants))
                + ", shoes " + named(ItemManager.Item.GetPartsItem(info.Shoes)) + ", set " + named(ItemManager.Item.GetSetItem(info.Set));
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>What a person would see: each active label, input and button under UI Root that is seen (no widget or panel at alpha 0 over it, as for a tap), by path, with its text (the command ends it with a line "--").</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in EngineStandIn.AllRootObjects)
                if (root.GetComponent<UIRoot>() != null && root.activeInHierarchy) Describe(root.transform, sb);
            return sb.ToString();
        }

        static void Describe(Transform t, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            // An object whose own widget is off is not seen, but its children may be.
            bool seen = UICamera.IsSeen(t.gameObject);
            UIInput input = seen ? Get<UIInput>(t) : null;
            UILabel label = Get<UILabel>(t);
            if (input != null) sb.AppendLine("input  " + PathOf(t) + ": " + input.value);
            else if (seen && label != null && label.enabled) sb.AppendLine("label  " + PathOf(t) + ": " + label.text);
            if (seen && (Get<UIButton>(t) != null || Get<ViewButton>(t) != null)) sb.AppendLine("button " + PathOf(t));
            for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), sb);
        }
    }
}
