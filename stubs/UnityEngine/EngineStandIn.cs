// Stand-in for the Unity engine (UnityEngine): the stand-in's own frame runner and object registry
// (what the Unity player does between frames). Nothing in src/ calls it; the player and tests do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineStandIn
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static float s_fixedAccumulator;
        static string s_pendingScene;

        /// <summary>Game seconds one RunFrame advances (before Time.timeScale).</summary>
        public static float FrameStep = 1f / 30f;
        /// <summary>Folder Resources.Load reads from.</summary>
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>Builds the named scene's objects when SceneManager.LoadScene runs (set by the player).</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Set when the game called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        public static string PersistentDataPath
        {
            get { return Application.s_persistentDataPath; }
            set { Application.s_persistentDataPath = value; PlayerPrefs.Reload(); }
        }
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static SystemLanguage SystemLanguage = SystemLanguage.English;
        public static string BundleIdentifier = "com.standin.game";
        /// <summary>Addresses the game asked Application.OpenURL to open.</summary>
        public static IList<string> OpenedUrls { get { return Application.s_openedUrls; } }
        public static int ScreenWidth { get { return Screen.s_width; } set { Screen.s_width = value; } }
        public static int ScreenHeight { get { return Screen.s_height; } set { Screen.s_height = value; } }

        /// <summary>Root objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> AllRootObjects
        {
            get { foreach (GameObject go in LiveObjects()) if (go.transform.parent == null) yield return go; }
        }

        // ---- input for the next frame ----
        public static void PressKey(KeyCode key) { Input.s_pendingKeys.Add(key); }
        public static void Touch(Vector2 position, TouchPhase phase) { Input.s_pendingTouches.Add(new Touch { position = position, phase = phase, fingerId = Input.s_pendingTouches.Count }); }
        public static void MouseButton(int button, Vector2 position) { Input.s_pendingButtons.Add(button); Input.s_pendingMouse = position; }

        /// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
        public static void Pause(bool paused) { foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (mb != null && mb.m_awoken) Call(mb, "OnApplicationPause", paused, false); }
        /// <summary>Sends OnApplicationQuit to every behaviour, as the player does on exit.</summary>
        public static void Quit() { QuitRequested = true; foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (mb != null && mb.m_awoken) Call(mb, "OnApplicationQuit", null, false); PlayerPrefs.Save(); }

        /// <summary>Destroys every object and clears time, input, coroutines and loaded assets.</summary>
        public static void Reset()
        {
            foreach (GameObject go in LiveObjects()) if (go.transform.parent == null) DestroyNow(go);
            s_objects.Clear(); s_behaviours.Clear(); s_pendingDestroy.Clear();
            Scheduler.Clear();
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            s_fixedAccumulator = 0f; s_pendingScene = null;
            QuitRequested = false;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, Invokes, coroutines, LateUpdate, end of frame, destroys, scene load.</summary>
        public static void RunFrame()
        {
            // Time.BeginFrame gets the fixed FrameStep rather than a measured frame time, unlike
            // the Unity player, where deltaTime follows the real time each frame took.
            Time.BeginFrame(FrameStep);
            Input.BeginFrame();
            RunStarts();
            s_fixedAccumulator += Time.deltaTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixedUpdate = true;
                Broadcast("FixedUpdate");
                Scheduler.Run(Scheduler.Phase.Fixed);
                Time.s_inFixedUpdate = false;
            }
            Broadcast("Update");
            Scheduler.RunInvokes();
            Scheduler.Run(Scheduler.Phase.Update);
            Broadcast("LateUpdate");
            Scheduler.Run(Scheduler.Phase.EndOfFrame);
            ProcessDestroys();
            if (s_pendingScene != null) LoadPendingScene();
            PlayerPrefs.SaveIfDirty();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started || !mb.m_live || mb.m_destroyed) continue;
                    mb.m_started = true; any = true;
                    object r = Call(mb, "Start", null, false);
                    if (r is IEnumerator) Scheduler.Start(mb, (IEnumerator)r, "Start");
                }
                if (!any) return;
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_live && mb.m_started && !mb.m_destroyed && Find(mb.GetType(), message) != null) Call(mb, message, null, false);
        }

        // ---- registry ----
        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in s_objects.ToArray()) if (!go.m_destroyed) yield return go;
        }
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_components.ToArray())
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- components and their lifecycle ----
        internal static Component AddComponent(GameObject go, Type type, bool runLifecycle)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && !HasComponent(go, t)) AddComponent(go, t, runLifecycle);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.m_components.Add(c);
            if (go.m_placeholder) Cloner.FillPlaceholderFields(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.m_isAsset)
            {
                s_behaviours.Add(mb);
                if (runLifecycle && go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static bool HasComponent(GameObject go, Type t)
        {
            foreach (Component c in go.m_components) if (t.IsInstanceOfType(c) && !c.m_destroyed) return true;
            return false;
        }

        internal static void RegisterClone(MonoBehaviour mb) { s_behaviours.Add(mb); }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.m_destroyed || mb.gameObject.m_isAsset) return;
            if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, "Awake", null, false); }
            if (mb.enabled && !mb.m_live && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_live = true;
                Call(mb, "OnEnable", null, false);
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.m_live) { mb.m_live = false; Call(mb, "OnDisable", null, false); }
            Scheduler.StopAll(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_awoken || mb.m_destroyed || mb.gameObject == null) return;
            if (mb.enabled && !mb.m_live && mb.gameObject.activeInHierarchy) { mb.m_live = true; Call(mb, "OnEnable", null, false); }
            else if (!mb.enabled && mb.m_live) { mb.m_live = false; Call(mb, "OnDisable", null, false); }
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.m_children.ToArray()) Subtree(c.gameObject, into);
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveSnapshot(GameObject go)
        {
            var all = new List<GameObject>();
            Subtree(go, all);
            var l = new List<KeyValuePair<GameObject, bool>>(all.Count);
            foreach (GameObject g in all) l.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy));
            return l;
        }

        internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var kv in before)
            {
                GameObject g = kv.Key;
                if (g.m_destroyed || g.m_isAsset) continue;
                bool now = g.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (Component c in g.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    if (now) Wake(mb); else Sleep(mb);
                }
            }
        }

        // Awake/OnEnable for a freshly cloned hierarchy, once every field is in place.
        internal static void Activate(GameObject root, Dictionary<Object, Object> map)
        {
            var all = new List<GameObject>();
            Subtree(root, all);
            foreach (GameObject g in all)
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour) Wake((MonoBehaviour)c);
            }
        }

        // ---- destroying ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            for (int i = 0; i < s_pendingDestroy.Count; i++)
            {
                var kv = s_pendingDestroy[i];
                if (kv.Value > Time.time) continue;
                s_pendingDestroy.RemoveAt(i--);
                if (kv.Key != null) DestroyNow(kv.Key);
            }
            s_objects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                var all = new List<GameObject>();
                Subtree(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is MonoBehaviour && !g.m_isAsset) Sleep((MonoBehaviour)c);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.m_awoken && !mb.m_destroyed) Call(mb, "OnDestroy", null, false);
                    }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_components)
                    {
                        c.m_destroyed = true;
                        if (c is MonoBehaviour) Scheduler.CancelInvoke((MonoBehaviour)c, null);
                    }
                    g.m_destroyed = true;
                }
                Transform p = go.transform.m_parent;
                if (p != null) p.m_children.Remove(go.transform);
                return;
            }
            if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the Transform component of " + comp.name + " is not allowed."); return; }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    Sleep(mb);
                    if (mb.m_awoken) Call(mb, "OnDestroy", null, false);
                    Scheduler.CancelInvoke(mb, null);
                }
                comp.m_destroyed = true;
                if (comp.gameObject != null) comp.gameObject.m_components.Remove(comp);
                return;
            }
            obj.m_destroyed = true;
        }

        // ---- scenes ----
        internal static void RequestScene(string name) { s_pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = s_pendingScene;
            s_pendingScene = null;
            foreach (GameObject go in LiveObjects())
                if (go.transform.parent == null && !go.m_dontDestroyOnLoad) DestroyNow(go);
            // Scene content comes only from SceneBuilder; without one, loading a scene just
            // removes the old root objects, whereas Unity loads the scene's saved objects.
            if (SceneBuilder != null)
            {
                try { SceneBuilder(name); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- messages ----
        static MethodInfo[] Find(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_methods.TryGetValue(type, out byName)) s_methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            var l = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (t == type || !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())))
                        l.Add(m);
            found = l.Count == 0 ? null : l.ToArray();
            byName[name] = found;
            return found;
        }

        // Calls a message method by name on one behaviour (0 or 1 argument); exceptions are logged.
        internal static object Call(MonoBehaviour target, string name, object value, bool wantResult)
        {
            MethodInfo[] ms = Find(target.GetType(), name);
            if (ms == null)
            {
                if (wantResult) Debug.LogError("Method '" + name + "' not found on " + target.GetType().Name);
                return null;
            }
            // Without a value the method without parameters is preferred; with one, the method that takes it.
            MethodInfo pick = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                bool fits = value == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value);
                if (fits) { pick = m; break; }
            }
            if (pick == null) pick = ms[0];
            object[] args = pick.GetParameters().Length == 0 ? null : new object[] { Convert(value, pick.GetParameters()[0].ParameterType) };
            try { return pick.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        static object Convert(object value, Type t)
        {
            if (value == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(value)) return value;
            try { return System.Convert.ChangeType(value, t); } catch (Exception) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
        }

        // SendMessage on one active object: every behaviour with the method gets it. True when one did.
        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            if (!go.activeInHierarchy) return false;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed || Find(mb.GetType(), name) == null) continue;
                any = true;
                Call(mb, name, value, false);
            }
            return any;
        }
    }
}
