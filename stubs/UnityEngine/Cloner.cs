// Stand-in for the Unity engine (UnityEngine): copying a GameObject hierarchy for Instantiate (serialized
// fields copied, references inside the copied hierarchy pointed at the copies) and filling the serialized
// fields of components on placeholder prefabs with blank children.
// Written from the callers in src/, not from Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static int s_fillDepth;

        internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(src, null, map, pairs);
            foreach (var kv in pairs) CopyFields(kv.Key, kv.Value, map);
            return root;
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(false, src.name);
            g.m_activeSelf = src.m_activeSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            g.m_placeholder = src.m_placeholder;
            map[src] = g;
            map[src.transform] = g.transform;
            Transform t = g.transform, st = src.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
            foreach (Component sc in src.m_components.ToArray())
            {
                if (sc is Transform || sc.m_destroyed) continue;
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.gameObject = g;
                g.m_components.Add(c);
                map[sc] = c;
                pairs.Add(new KeyValuePair<Component, Component>(sc, c));
                if (c is Behaviour) ((Behaviour)c).enabled = ((Behaviour)sc).enabled;
                if (c is MonoBehaviour) EngineStandIn.RegisterClone((MonoBehaviour)c);
            }
            foreach (Transform child in st.m_children.ToArray())
                if (!child.m_destroyed) CloneObject(child.gameObject, t, map, pairs);
            return g;
        }

        // Stand-in components (this assembly) keep their state in private fields: all of them but delegates
        // are copied. The game's components copy what Unity serializes: public or [SerializeField] fields.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool stub = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (stub ? typeof(Delegate).IsAssignableFrom(f.FieldType) : !(IsSerializedField(f) && IsSerializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            return !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return IsPlainSerializableClass(t);
        }

        // [Serializable] classes, and the other stand-ins' plain classes (NGUI's EventDelegate), are copied deeply.
        static bool IsPlainSerializableClass(Type t)
        {
            if (!t.IsClass || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(Object).Assembly) return t.Namespace == null || !t.Namespace.StartsWith("UnityEngine");
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            Delegate d = v as Delegate;
            if (d != null)
            {
                // A callback on an object of the copied hierarchy is pointed at its copy.
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    Object target = part.Target as Object, copy;
                    result = Delegate.Combine(result, !ReferenceEquals(target, null) && map.TryGetValue(target, out copy)
                        ? Delegate.CreateDelegate(part.GetType(), copy, part.Method) : part);
                }
                return result;
            }
            Array a = v as Array;
            if (a != null && a.Rank == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) copy.Add(CopyValue(e, map, depth + 1));
                return copy;
            }
            if (depth < 8 && IsPlainSerializableClass(t))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Fields))
                        if (!f.IsLiteral) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        // A component added to a placeholder object: its null serialized GameObject/Component fields get
        // blank placeholder children named after the field.
        static bool HeldByAField(Component c, Component value)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsStatic && ReferenceEquals(f.GetValue(c), value)) return true;
            return false;
        }

        static Component FindInPrefab(Transform t, Type type)
        {
            var found = new List<Component>();
            // The nearest first: one on the object or under it (a list row's own slot button), then the prefab's.
            t.gameObject.Collect(type, true, found);
            if (found.Count > 0) return found[0];
            while (t.parent != null && t.parent.gameObject.m_placeholder) t = t.parent;
            t.gameObject.Collect(type, true, found);
            return found.Count > 0 ? found[0] : null;
        }

        internal static void FillPlaceholderFields(Component c)
        {
            if (s_fillDepth >= 3) return;
            s_fillDepth++;
            try
            {
                bool ownPanel = false;
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (f.IsInitOnly || !IsSerializedField(f) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        Type ft = f.FieldType;
                        // Unity never leaves a serialized array or list null: the prefab gives an empty one.
                        if ((ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) && IsSerializable(ft))
                        {
                            if (f.GetValue(c) == null) f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                            continue;
                        }
                        bool isGo = ft == typeof(GameObject);
                        if (!isGo && !(typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)) continue;
                        if ((Object)f.GetValue(c) != null) continue;
                        // A field of one of the game's own scripts refers to that script where the prefab holds it
                        // (a window's back-reference to its owner), so the script does not run twice.
                        Component own = isGo || ft.Assembly == typeof(Component).Assembly ? null : FindInPrefab(c.transform, ft);
                        // Two fields of one script are two objects (a window's four volume buttons): one already taken stays the other's.
                        if (own != null && !HeldByAField(c, own)) { f.SetValue(c, own); continue; }
                        // A window's first panel field is the panel on its own object, where an NGUI window keeps it
                        // (hiding the window by that panel's alpha hides all of it).
                        if (ft == typeof(UIPanel) && !ownPanel)
                        {
                            ownPanel = true;
                            f.SetValue(c, c.gameObject.GetComponent(ft));
                            continue;
                        }
                        Transform child = c.transform.FindPath(f.Name, true);
                        f.SetValue(c, isGo ? (object)child.gameObject : child.gameObject.GetComponent(ft));
                    }
            }
            finally { s_fillDepth--; }
        }
    }
}
