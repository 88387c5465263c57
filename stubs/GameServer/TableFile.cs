// Stand-in for the game's servers: turns one readable data file into the game's own objects and their
// BinaryFormatter bytes, the way the client reads its tables and bundle lists back.
// A file holds one or more sections, each serialized in turn into the same stream:
//   @type  Dictionary<int, STAGEINFO>      the C# type of the object (the game's own types by name)
//   @key   ID                               columns giving the dictionary keys, outermost first (default: the first column)
//   ID  StageType  ABInfo.Path ...          header: field or property names ("A.B" fills a nested record)
//   1   Normal     stage/stage01 ...        rows, cells separated by tabs
// Rows sharing a key fill a List or array value; a scalar value comes from the column "Value".
// An array or list field takes its items from one cell split on '|', a dictionary field "key:value|key:value", a
// record in a cell "Name=value;Name=value". An empty cell leaves the default; a text cell "" is the empty text.
// '#' starts a comment line; in text cells \n and \t stand for a line break and a tab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;

namespace GameServer
{
    public class TableFile
    {
        static readonly Assembly s_game = typeof(BundleInfo).Assembly;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        readonly string m_file;
        public readonly List<object> Objects = new List<object>();

        TableFile(string file) { m_file = file; }

        /// <summary>Reads the file and builds each section's object.</summary>
        public static TableFile Read(string path)
        {
            var t = new TableFile(Path.GetFileName(path));
            Section s = null;
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                lineNo++;
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                string[] cells = line.Split('\t');
                for (int i = 0; i < cells.Length; i++) cells[i] = cells[i].Trim();
                if (cells[0] == "@type")
                {
                    if (s != null) t.Objects.Add(t.Build(s));
                    s = new Section { Type = ParseType(Join(cells, 1), t.m_file), Line = lineNo };
                }
                else if (s == null) throw t.Error(lineNo, "the file must start with an @type line");
                else if (cells[0] == "@key") { for (int i = 1; i < cells.Length; i++) if (cells[i].Length > 0) s.Keys.Add(cells[i]); }
                else if (s.Header == null) s.Header = cells;
                else s.Rows.Add(new Row { Cells = cells, Line = lineNo });
            }
            if (s != null) t.Objects.Add(t.Build(s));
            return t;
        }

        /// <summary>Every object of the file, serialized one after the other.</summary>
        public byte[] Serialize()
        {
            var ms = new MemoryStream();
            var bf = new BinaryFormatter();
            foreach (object o in Objects) bf.Serialize(ms, o);
            return ms.ToArray();
        }

        class Section
        {
            public Type Type;
            public int Line;
            public readonly List<string> Keys = new List<string>();
            public string[] Header;
            public readonly List<Row> Rows = new List<Row>();
        }

        class Row
        {
            public string[] Cells;
            public int Line;
        }

        static string Join(string[] cells, int from)
        {
            return string.Join(" ", cells, from, cells.Length - from);
        }

        Exception Error(int line, string message)
        {
            return new InvalidDataException(m_file + ":" + line + ": " + message);
        }

        // ---- type names ----
        static readonly Dictionary<string, Type> s_aliases = new Dictionary<string, Type>
        {
            { "int", typeof(int) }, { "uint", typeof(uint) }, { "short", typeof(short) }, { "ushort", typeof(ushort) },
            { "long", typeof(long) }, { "ulong", typeof(ulong) }, { "byte", typeof(byte) }, { "sbyte", typeof(sbyte) },
            { "float", typeof(float) }, { "double", typeof(double) }, { "bool", typeof(bool) }, { "string", typeof(string) },
            { "char", typeof(char) }, { "Dictionary", typeof(Dictionary<,>) }, { "List", typeof(List<>) },
        };

        static Type ParseType(string text, string file)
        {
            int pos = 0;
            Type t = ParseType(text.Replace(" ", ""), ref pos, file);
            if (pos != text.Replace(" ", "").Length) throw new InvalidDataException(file + ": can't read the type '" + text + "'");
            return t;
        }

        static Type ParseType(string s, ref int pos, string file)
        {
            int start = pos;
            while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '_' || s[pos] == '.')) pos++;
            string name = s.Substring(start, pos - start);
            Type t = FindType(name);
            if (t == null) throw new TypeLoadException(file + ": the type '" + name + "' is not in the game's code yet");
            if (pos < s.Length && s[pos] == '<')
            {
                var args = new List<Type>();
                do { pos++; args.Add(ParseType(s, ref pos, file)); } while (pos < s.Length && s[pos] == ',');
                if (pos >= s.Length || s[pos] != '>') throw new InvalidDataException(file + ": '>' missing in the type");
                pos++;
                t = t.MakeGenericType(args.ToArray());
            }
            while (pos + 1 < s.Length && s[pos] == '[' && s[pos + 1] == ']') { pos += 2; t = t.MakeArrayType(); }
            return t;
        }

        static Type FindType(string name)
        {
            Type t;
            if (s_aliases.TryGetValue(name, out t)) return t;
            return s_game.GetType(name) ?? s_game.GetType(name.Replace('.', '+'));
        }

        // ---- building ----
        object Build(Section s)
        {
            if (s.Header == null) s.Header = new string[0];
            var keys = new List<int>();
            if (IsDictionary(s.Type) && s.Keys.Count == 0 && s.Header.Length > 0) s.Keys.Add(s.Header[0]);
            foreach (string k in s.Keys)
            {
                int i = Array.IndexOf(s.Header, k);
                if (i < 0) throw Error(s.Line, "the key column '" + k + "' is not in the header");
                keys.Add(i);
            }
            return Build(s.Type, s, s.Rows, keys, 0);
        }

        static bool IsDictionary(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>); }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        object Build(Type type, Section s, List<Row> rows, List<int> keys, int depth)
        {
            if (IsDictionary(type))
            {
                if (depth >= keys.Count) throw Error(s.Line, "give one @key column for each dictionary level of " + type.Name);
                Type[] kv = type.GetGenericArguments();
                var groups = new List<KeyValuePair<string, List<Row>>>();
                var byKey = new Dictionary<string, List<Row>>();
                foreach (Row r in rows)
                {
                    string key = Cell(r, keys[depth]);
                    List<Row> g;
                    if (!byKey.TryGetValue(key, out g))
                    {
                        byKey[key] = g = new List<Row>();
                        groups.Add(new KeyValuePair<string, List<Row>>(key, g));
                    }
                    g.Add(r);
                }
                var dict = (IDictionary)Activator.CreateInstance(type);
                foreach (var g in groups)
                    dict[Convert(g.Key, kv[0], g.Value[0].Line)] = Build(kv[1], s, g.Value, keys, depth + 1);
                return dict;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (Row r in rows) list.Add(BuildOne(element, s, r, keys));
                if (!type.IsArray) return list;
                Array a = Array.CreateInstance(element, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (rows.Count != 1) throw Error(rows.Count > 1 ? rows[1].Line : s.Line, "one row is wanted for each key of " + type.Name);
            return BuildOne(type, s, rows[0], keys);
        }

        object BuildOne(Type type, Section s, Row r, List<int> keys)
        {
            if (IsScalar(type))
            {
                int col = Array.IndexOf(s.Header, "Value");
                if (col < 0) throw Error(s.Line, "a column 'Value' is wanted for the values of type " + type.Name);
                return Convert(Cell(r, col), type, r.Line);
            }
            object o = New(type, r.Line);
            for (int c = 0; c < s.Header.Length; c++)
            {
                string cell = Cell(r, c);
                if (cell.Length == 0) continue;
                if (!SetPath(o, s.Header[c], cell, r.Line) && !keys.Contains(c))
                    throw Error(r.Line, type.Name + " has no field or property '" + s.Header[c] + "'");
            }
            return o;
        }

        object New(Type type, int line)
        {
            if (type.IsAbstract || type.IsInterface) throw Error(line, "can't make an object of " + type.Name);
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Sets the member named by a path ("A" or "A.B") on o; false when o's type has no such member.
        bool SetPath(object o, string path, string cell, int line)
        {
            int dot = path.IndexOf('.');
            string name = dot < 0 ? path : path.Substring(0, dot);
            Type mt;
            Func<object> get;
            Action<object> set;
            if (!FindMember(o, name, out mt, out get, out set)) return false;
            if (dot < 0)
            {
                set(Convert(cell, mt, line));
                return true;
            }
            object inner = get() ?? New(mt, line);
            if (!SetPath(inner, path.Substring(dot + 1), cell, line))
                throw Error(line, mt.Name + " has no field or property '" + path.Substring(dot + 1) + "'");
            set(inner);
            return true;
        }

        // A field of that name (any visibility, exact case first, base types too), else a property with a setter.
        static bool FindMember(object o, string name, out Type mt, out Func<object> get, out Action<object> set)
        {
            mt = null; get = null; set = null;
            foreach (StringComparison cmp in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
            {
                for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && string.Equals(f.Name, name, cmp))
                        {
                            mt = f.FieldType; get = () => f.GetValue(o); set = v => f.SetValue(o, v);
                            return true;
                        }
                foreach (PropertyInfo p in o.GetType().GetProperties(Members))
                    if (string.Equals(p.Name, name, cmp) && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0)
                    {
                        mt = p.PropertyType; get = () => p.GetValue(o, null); set = v => p.SetValue(o, v, null);
                        return true;
                    }
            }
            return false;
        }

        string Cell(Row r, int col) { return col < r.Cells.Length ? r.Cells[col] : ""; }

        static bool IsScalar(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
        }

        object Convert(string cell, Type type, int line)
        {
            try
            {
                if (type == typeof(string)) return cell == "\"\"" ? string.Empty : cell.Replace("\\n", "\n").Replace("\\t", "\t");
                if (type.IsEnum) return Enum.Parse(type, cell.Replace('|', ','), true);
                if (type == typeof(bool)) return cell == "1" || bool.Parse(cell == "0" ? "false" : cell);
                if (IsDictionary(type))
                {
                    // "key:value|key:value"
                    Type[] kv = type.GetGenericArguments();
                    var dict = (IDictionary)Activator.CreateInstance(type);
                    foreach (string pair in cell.Split('|'))
                    {
                        int colon = pair.IndexOf(':');
                        dict[Convert(pair.Substring(0, colon).Trim(), kv[0], line)] = Convert(pair.Substring(colon + 1).Trim(), kv[1], line);
                    }
                    return dict;
                }
                if (!IsScalar(type) && ElementType(type) == null)
                {
                    // A record in one cell: "Name=value;Name=value".
                    object o = New(type, line);
                    foreach (string member in cell.Split(';'))
                    {
                        int eq = member.IndexOf('=');
                        if (eq < 0 || !SetPath(o, member.Substring(0, eq).Trim(), member.Substring(eq + 1).Trim(), line))
                            throw Error(line, type.Name + " can't take '" + member + "'");
                    }
                    return o;
                }
                Type element = ElementType(type);
                if (element != null)
                {
                    string[] parts = cell.Split('|');
                    Array a = Array.CreateInstance(element, parts.Length);
                    for (int i = 0; i < parts.Length; i++) a.SetValue(Convert(parts[i].Trim(), element, line), i);
                    if (type.IsArray) return a;
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object v in a) list.Add(v);
                    return list;
                }
                return System.Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
            {
                throw Error(line, "'" + cell + "' is not a " + type.Name + " (" + e.Message + ")");
            }
        }
    }
}
