// Stand-in for the Unity engine (UnityEngine): the buttons of a prefab. Prefabs are not here, so a GameObject asked
// of Resources stands in for the prefab's contents (a placeholder). Where src/Resources holds PATH.view, the
// placeholder also gets the buttons that were wired in the prefab: each line "OBJECT = TARGET Component.Method [ARG]"
// makes OBJECT (a path under the prefab) a button whose tap (its OnClick message) calls that method of that script
// on TARGET ("." is the prefab itself), with the optional argument. A line "OBJECT : Script ..." puts those scripts
// on OBJECT (a list's rows, which the code only finds). A line "FIELD[] = TARGET Component PATH..." fills an array
// field wired in the inspector with that script's element type on each PATH (a Vector3 array: x,y,z values; a list or
// array of a plain class: its fields' values in order, comma-separated, a path for a Component or GameObject field; an asset
// array such as Texture[]: the assets loaded by those names, blank where the art is missing). A line
// "FIELD = TARGET Component PATH" (no method) sets one object field wired in the inspector to PATH's object or script
// (a number, text or enum field, or such a property as a tween's enabled: to that value). Lines starting with # are comments.
// A line with OBJECT alone is an object of the prefab that the code looks for among its children (points of a stage);
// "OBJECT @ TAG" is such an object with the tag it had (GameObject.FindWithTag finds it); "OBJECT -" one the prefab
// held inactive (its scripts wake when the code shows it).
// An argument of several words gives a method of as many parameters one word each.
// An asset bundle's entry NAME.view makes the GameObject NAME of that bundle the same way.
// OBJECT gets the UIButton it had in the prefab. An argument for a script parameter (NGUI passes a component of the
// button) is the tapped object's script of that type: "this", or FIELD=VALUE to set one of its fields first.
// An argument "@Script.FIELD" is that field of the tapped object's script at the tap (a parameter NGUI binds to a field).
// "OBJECT.onChange = TARGET Component.Method" wires OBJECT's UIInput's onChange instead: the method gets the input's text (one of
// no parameters reads the input itself); on an OBJECT that holds a UIPopupList (put on it by an earlier line), the list's
// onChange: the method gets ARG ("this": the list), as does "OBJECT.onSubmit = TARGET Component.Method [ARG]" on its UIInput's onSubmit;
// "OBJECT.onFinished = TARGET Component.Method [ARG]" wires the end of OBJECT's tween (its UITweener's onFinished).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class ViewButton : MonoBehaviour
    {
        public GameObject m_Target;
        public string m_Script;
        public string m_Method;
        public string m_Argument;
        public bool m_Input;

        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        void OnClick() { if (!m_Input) Call(m_Argument); }

        void OnInput() { Call(GetComponent<UIInput>().value); }

        // A tween's end, an input's submit, a popup list's choice: the method with the line's argument.
        void OnFinished() { Call(m_Argument); }

        void Call(string argument)
        {
            Type type = ScriptType(m_Script);
            Component script = type == null || m_Target == null ? null : m_Target.GetComponent(type);
            MethodInfo method = null;
            // Words of the argument, for a method of as many parameters (NGUI's delegates keep several).
            string[] words = argument == null ? new string[0] : argument.Split(' ');
            for (Type t = type; method == null && t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == m_Method && (m.GetParameters().Length == Math.Min(words.Length, 1) || m.GetParameters().Length == words.Length || m_Input && m.GetParameters().Length == 0)) { method = m; break; }
            if (script == null || method == null)
            {
                Debug.LogError("ViewButton " + name + ": no " + m_Script + "." + m_Method + " on " + (m_Target == null ? "null" : m_Target.name));
                return;
            }
            object[] args = null;
            if (method.GetParameters().Length == 1)
            {
                Type p = method.GetParameters()[0].ParameterType;
                args = new object[] { typeof(Component).IsAssignableFrom(p) ? OwnScript(p) : Value(p, Bound(argument)) };
            }
            else if (words.Length > 1)
                args = Array.ConvertAll(method.GetParameters(), p => Value(p.ParameterType, words[p.Position]));
            // The script's own exception, not the reflection wrapper, is what shows.
            try { method.Invoke(script, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        string Bound(string argument)
        {
            if (argument == null || !argument.StartsWith("@")) return argument;
            string[] f = argument.Substring(1).Split('.');
            Component script = gameObject.GetComponent(ScriptType(f[0]));
            return Convert.ToString(script.GetType().GetField(f[1]).GetValue(script), System.Globalization.CultureInfo.InvariantCulture);
        }

        static object Value(Type p, string text)
        {
            return p.IsEnum ? Enum.Parse(p, text) : Convert.ChangeType(text, p, System.Globalization.CultureInfo.InvariantCulture);
        }

        Component OwnScript(Type type)
        {
            Component script = gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
            int eq = m_Argument.IndexOf('=');
            if (eq > 0)
            {
                FieldInfo field = type.GetField(m_Argument.Substring(0, eq), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                field.SetValue(script, Convert.ChangeType(m_Argument.Substring(eq + 1), field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
            return script;
        }

        static Type ScriptType(string typeName)
        {
            Type type;
            if (s_types.TryGetValue(typeName, out type)) return type;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if ((type = a.GetType(typeName)) != null) break;
            return s_types[typeName] = type;
        }

        static void FillArray(GameObject prefab, string target, string script, string field, string[] right)
        {
            GameObject owner = target == "." ? prefab : prefab.transform.FindPath(target, true).gameObject;
            Type type = ScriptType(script);
            FieldInfo f = type == null ? null : type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A property of the script (a tween the prefab held off: its enabled), set to the value.
            PropertyInfo p = f == null && type != null && right.Length == 3 ? type.GetProperty(field) : null;
            if (p != null && p.CanWrite) { p.SetValue(owner.GetComponent(type) ?? owner.AddComponent(type), Value(p.PropertyType, right[2])); return; }
            if (f == null) { Debug.LogError("view: no field " + script + "." + field); return; }
            bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
            bool single = !f.FieldType.IsArray && !list;
            Type element = list ? f.FieldType.GetGenericArguments()[0] : single ? f.FieldType : f.FieldType.GetElementType();
            Array items = Array.CreateInstance(element, right.Length - 2);
            for (int i = 2; i < right.Length; i++)
            {
                string[] xyz = right[i].Split(',');
                if (element.IsEnum || element.IsPrimitive || element == typeof(string)) { items.SetValue(Value(element, right[i]), i - 2); continue; }
                if (element == typeof(Vector3)) { items.SetValue(new Vector3(Num(xyz[0]), Num(xyz[1]), Num(xyz[2])), i - 2); continue; }
                if (element.IsClass && !typeof(Object).IsAssignableFrom(element)) { items.SetValue(Values(element, xyz, prefab), i - 2); continue; }
                if (!typeof(Component).IsAssignableFrom(element) && element != typeof(GameObject)) { items.SetValue(Resources.Load(right[i], element), i - 2); continue; }
                GameObject go = prefab.transform.FindPath(right[i], true).gameObject;
                items.SetValue(element == typeof(GameObject) ? (object)go : (go.GetComponent(element) ?? go.AddComponent(element)), i - 2);
            }
            Component held = owner.GetComponent(type) ?? owner.AddComponent(type);
            Object blank = single ? f.GetValue(held) as Object : null;
            f.SetValue(held, single ? items.GetValue(0) : list ? Activator.CreateInstance(f.FieldType, items) : items);
            // The blank child a placeholder made for the field, where the view puts its object elsewhere, is none of the prefab's.
            GameObject made = blank is Component ? ((Component)blank).gameObject : blank as GameObject;
            if (made != null && made.m_placeholder && made.name == field && made.transform.parent == owner.transform && OwnBlanksOnly(made)
                && f.FieldType.Assembly == typeof(Component).Assembly && !ReferenceEquals(made, f.GetValue(held) is Component ? ((Component)f.GetValue(held)).gameObject : f.GetValue(held)))
                Object.DestroyImmediate(made);
        }

        // A blank that holds nothing but the blanks the placeholder made for its own fields (a sprite's atlas).
        static bool OwnBlanksOnly(GameObject blank)
        {
            foreach (Transform c in blank.transform.m_children)
                if (!c.gameObject.m_placeholder || c.childCount > 0 || Array.TrueForAll(blank.GetComponents<Component>(), k => k.GetType().GetField(c.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null))
                    return false;
            return true;
        }

        // A plain serialized class (a list's entry) with its public fields set in order from the values.
        static object Values(Type type, string[] values, GameObject prefab)
        {
            object o = Activator.CreateInstance(type);
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < values.Length; i++)
            {
                Type ft = fields[i].FieldType;
                GameObject go = typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject) ? prefab.transform.FindPath(values[i], true).gameObject : null;
                fields[i].SetValue(o, go == null ? Convert.ChangeType(values[i], ft, System.Globalization.CultureInfo.InvariantCulture)
                    : ft == typeof(GameObject) ? (object)go : go.GetComponent(ft) ?? go.AddComponent(ft));
            }
            return o;
        }

        static float Num(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

        internal static void Apply(GameObject prefab, string viewFile)
        {
            Apply(prefab, File.ReadAllLines(viewFile));
        }

        internal static void Apply(GameObject prefab, string[] lines)
        {
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                int eq = line.IndexOf('=');
                int colon = line.IndexOf(':');
                if (eq < 0 && colon > 0)
                {
                    // "OBJECT : Script Script ...": the scripts the prefab put on OBJECT, in order.
                    string path = line.Substring(0, colon).Trim();
                    Transform holder = path == "." ? prefab.transform : prefab.transform.FindPath(path, true);
                    // All are on it before their fields are filled, so they find each other (a row's item and its button).
                    GameObject holderGo = holder.gameObject;
                    var added = new List<Component>();
                    bool placeholder = holderGo.m_placeholder;
                    holderGo.m_placeholder = false;
                    foreach (string script in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        added.Add(holderGo.GetComponent(ScriptType(script)) ?? holderGo.AddComponent(ScriptType(script)));
                    holderGo.m_placeholder = placeholder;
                    if (placeholder)
                        foreach (Component c in added) Cloner.FillPlaceholderFields(c);
                    continue;
                }
                if (eq < 0)
                {
                    int at = line.IndexOf('@');
                    bool off = line.EndsWith(" -");
                    Transform found = prefab.transform.FindPath(at < 0 ? (off ? line.Substring(0, line.Length - 2) : line) : line.Substring(0, at).Trim(), true);
                    if (at >= 0) found.gameObject.tag = line.Substring(at + 1).Trim();
                    if (off) found.gameObject.SetActive(false);
                    continue;
                }
                string[] right = line.Substring(eq + 1).Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                string target = right[0], call = right[1];
                string left = line.Substring(0, eq).Trim();
                if (left.EndsWith("[]"))
                {
                    FillArray(prefab, target, call, left.Substring(0, left.Length - 2), line.Substring(eq + 1).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    continue;
                }
                if (call.IndexOf('.') < 0 || ScriptType(call) != null)
                {
                    FillArray(prefab, target, call, left, new[] { target, call, right[2] });
                    continue;
                }
                bool finished = left.EndsWith(".onFinished"), submit = left.EndsWith(".onSubmit");
                int ev = left.EndsWith(".onChange") || finished || submit ? left.LastIndexOf('.') : -1;
                GameObject go = prefab.transform.FindPath(ev < 0 ? left : left.Substring(0, ev), true).gameObject;
                if (ev < 0 && go.GetComponents<UIButton>().Length == 0) go.AddComponent<UIButton>();
                ViewButton button = go.AddComponent<ViewButton>();
                if (finished) go.GetComponent<UITweener>().onFinished.Add(new EventDelegate(button.OnFinished));
                else if (submit) go.GetComponent<UIInput>().onSubmit.Add(new EventDelegate(button.OnFinished));
                else if (ev >= 0 && go.GetComponents<UIPopupList>().Length > 0) go.GetComponent<UIPopupList>().onChange.Add(new EventDelegate(button.OnFinished));
                else if (ev >= 0) go.GetComponent<UIInput>().onChange.Add(new EventDelegate(button.OnInput));
                button.m_Input = ev >= 0;
                button.m_Target = target == "." ? prefab : prefab.transform.FindPath(target, true).gameObject;
                button.m_Script = call.Substring(0, call.LastIndexOf('.'));
                button.m_Method = call.Substring(call.LastIndexOf('.') + 1);
                button.m_Argument = right.Length > 2 ? right[2] : null;
                // The script is on its object from the start, as in the prefab (a button's own script then hears its tap too).
                Type held = ScriptType(button.m_Script);
                if (held != null) button.m_Target.GetComponent(held);
            }
        }
    }
}
