// Stand-in for Unity's serialized prefab and scene files (Unity is not here; see README): builds GameObjects from
// the text layout described in DESIGN.md "Layout format".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    // One layout file. Pass 1 builds every line's GameObject, components and object keys; pass 2 sets the
    // components' members, so that a /Path can name any object of the file. Errors go to standard error as
    // file:line and the build goes on.
    // /Path rule: the first segment is the name of a root line of the file (for a prefab, its one root line), the
    // next ones are child names; the reference must stay inside the tree of the line that sets it.
    internal class Layout
    {
        class Node
        {
            public GameObject go;
            public string name;
            public Node root;
            public readonly List<Node> children = new List<Node>();
        }

        class Member { public Node node; public int line; public string key, value; }

        class LayoutError : Exception { public LayoutError(string message) : base(message) { } }

        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static Dictionary<string, Type> componentTypes;

        readonly string file;
        readonly List<Node> roots = new List<Node>();
        readonly List<Member> members = new List<Member>();
        int line;

        Layout(string file) { this.file = file; }

        // Builds the roots of the file under parent; `built` sees them before the members are set (to cache them,
        // so a res: reference back to this file finds the template).
        internal static List<GameObject> Build(string file, Transform parent, Action<List<GameObject>> built)
        {
            Layout layout = new Layout(file);
            layout.BuildTree(parent);
            List<GameObject> result = layout.roots.ConvertAll(n => n.go);
            if (built != null) built(result);
            layout.SetMembers();
            return result;
        }

        void Error(string message)
        {
            string shown = file.StartsWith(EngineLoop.BaseDirectory) ? file.Substring(EngineLoop.BaseDirectory.Length) : file;
            Console.Error.WriteLine(shown + ":" + line + ": " + message);
        }

        void BuildTree(Transform parent)
        {
            string[] lines = File.ReadAllLines(file);
            List<Node> stack = new List<Node>();
            for (int i = 0; i < lines.Length; i++)
            {
                line = i + 1;
                string text = lines[i].Trim();
                if (text.Length == 0 || text.StartsWith("#")) continue;
                int depth = (lines[i].Length - lines[i].TrimStart(' ').Length) / 2;
                if (depth > stack.Count) { Error("indent deeper than one level below the line above"); depth = stack.Count; }
                stack.RemoveRange(depth, stack.Count - depth);

                int bar = IndexOutside(text, '|', 0);
                string head = bar < 0 ? text : text.Substring(0, bar);
                int colon = head.IndexOf(':');
                Node node = new Node { name = (colon < 0 ? head : head.Substring(0, colon)).Trim() };
                node.go = new GameObject(node.name);
                if (depth == 0)
                {
                    node.go.transform.parent = parent;
                    node.root = node;
                    roots.Add(node);
                }
                else
                {
                    Node up = stack[depth - 1];
                    node.go.transform.parent = up.go.transform;
                    node.root = up.root;
                    up.children.Add(node);
                }
                stack.Add(node);

                if (colon >= 0)
                    foreach (string c in head.Substring(colon + 1).Split(','))
                    {
                        if (c.Trim().Length == 0) continue;
                        Type t = ComponentType(c.Trim());
                        if (t == null) Error("unknown component " + c.Trim());
                        else if (t != typeof(Transform)) node.go.AddComponent(t);
                    }
                if (bar >= 0)
                    foreach (KeyValuePair<string, string> kv in Pairs(text.Substring(bar + 1)))
                        ObjectKey(node, kv.Key, kv.Value);
            }
        }

        void ObjectKey(Node node, string key, string value)
        {
            try
            {
                switch (key)
                {
                    case "active": node.go.SetActive((bool)Convert(value, typeof(bool), node)); break;
                    case "tag": node.go.tag = (string)Convert(value, typeof(string), node); break;
                    case "position": node.go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), node); break;
                    case "scale": node.go.transform.localScale = (Vector3)Convert(value, typeof(Vector3), node); break;
                    case "layer":
                        int layer = LayerMask.NameToLayer(Unquote(value));
                        if (layer < 0 && !int.TryParse(value, out layer)) throw new LayoutError("unknown layer " + value);
                        node.go.layer = layer;
                        break;
                    default:
                        if (key.IndexOf('.') <= 0) throw new LayoutError("unknown key " + key);
                        members.Add(new Member { node = node, line = line, key = key, value = value });
                        break;
                }
            }
            catch (Exception e) { Error(Message(e)); }
        }

        static string Message(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return e is LayoutError ? e.Message : e.GetType().Name + ": " + e.Message;
        }

        void SetMembers()
        {
            foreach (Member m in members)
            {
                line = m.line;
                try
                {
                    string[] path = m.key.Split('.');
                    Type t = ComponentType(path[0]);
                    if (t == null) throw new LayoutError("unknown component " + path[0]);
                    Component c = t == typeof(Transform) ? m.node.go.transform : m.node.go.GetComponent(t);
                    if (c == null) throw new LayoutError("no " + path[0] + " on " + m.node.name);
                    Assign(c, c.GetType(), path, 1, m.value, m.node);
                }
                catch (Exception e) { Error(m.key + ": " + Message(e)); }
            }
        }

        // Sets path[i..] inside obj (of type t) to the value; returns obj's new value (a new array, a filled struct).
        object Assign(object obj, Type t, string[] path, int i, string value, Node node)
        {
            if (i == path.Length) return Convert(value, t, node);
            if (obj == null)
            {
                if (t.IsArray) obj = Array.CreateInstance(t.GetElementType(), 0);
                else if (typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t)) throw new LayoutError(path[i - 1] + " is null");
                else obj = Activator.CreateInstance(t, true);
            }
            int index;
            if (obj is IList && int.TryParse(path[i], out index))
            {
                Type element = ElementType(obj.GetType());
                IList list = (IList)obj;
                if (obj is Array && index >= list.Count)
                {
                    Array bigger = Array.CreateInstance(element, index + 1);
                    Array.Copy((Array)obj, bigger, list.Count);
                    list = bigger;
                }
                while (list.Count <= index) list.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
                list[index] = Assign(list[index], element, path, i + 1, value, node);
                return list;
            }
            for (Type b = obj.GetType(); b != null; b = b.BaseType)
            {
                FieldInfo f = b.GetField(path[i], Flags);
                if (f != null && !f.IsInitOnly)
                {
                    f.SetValue(obj, Assign(f.GetValue(obj), f.FieldType, path, i + 1, value, node));
                    return obj;
                }
                // Writable properties are set here as well as fields, and private fields without
                // SerializeField are set too, whereas Unity's serializer fills only serialized
                // fields and never calls property setters.
                PropertyInfo p = b.GetProperty(path[i], Flags);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    object current = i + 1 < path.Length && p.CanRead ? p.GetValue(obj) : null;
                    p.SetValue(obj, Assign(current, p.PropertyType, path, i + 1, value, node));
                    return obj;
                }
            }
            throw new LayoutError("unknown member " + path[i] + " of " + obj.GetType().Name);
        }

        object Convert(string value, Type t, Node node)
        {
            value = value.Trim();
            if (value == "null" && !t.IsValueType) return null;
            if (value.StartsWith("res:"))
            {
                string path = Unquote(value.Substring(4));
                Object o = Resources.Load(path, t == typeof(Transform) ? typeof(GameObject) : t);
                if (o == null) throw new LayoutError("no resource " + path + " as " + t.Name);
                return t == typeof(Transform) ? ((GameObject)o).transform : o;
            }
            if (value.StartsWith("\"") && t != typeof(string)) value = Unquote(value);
            if (value.StartsWith("/")) return Reference(value, t, node);
            Type element = ElementType(t);
            if (element != null)
            {
                if (!value.StartsWith("[") || !value.EndsWith("]")) throw new LayoutError("expected [v, v] for " + t.Name);
                List<string> items = Split(value.Substring(1, value.Length - 2));
                IList list = t.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(t);
                for (int k = 0; k < items.Count; k++)
                    if (t.IsArray) list[k] = Convert(items[k], element, node);
                    else list.Add(Convert(items[k], element, node));
                return list;
            }
            if (t == typeof(string) || t == typeof(object)) return Unquote(value);
            if (t.IsEnum) return Enum.Parse(t, value);
            if (t == typeof(bool)) return bool.Parse(value);
            if (value.StartsWith("(")) return Tuple(value, t);
            if (t.IsPrimitive) return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            foreach (Type from in new[] { typeof(int), typeof(float) })
            {
                MethodInfo op = t.GetMethod("op_Implicit", new[] { from });
                if (op != null && op.ReturnType == t) return op.Invoke(null, new[] { System.Convert.ChangeType(value, from, CultureInfo.InvariantCulture) });
            }
            throw new LayoutError("cannot read " + value + " as " + t.Name);
        }

        // (x,y[,z[,w]]) through the type's constructor of as many floats, else into its float fields in order.
        static object Tuple(string value, Type t)
        {
            List<string> parts = Split(value.Substring(1, value.TrimEnd().Length - 2));
            object[] nums = new object[parts.Count];
            Type[] sig = new Type[parts.Count];
            for (int k = 0; k < nums.Length; k++)
            {
                nums[k] = float.Parse(parts[k], CultureInfo.InvariantCulture);
                sig[k] = typeof(float);
            }
            ConstructorInfo ctor = t.GetConstructor(sig);
            if (ctor != null) return ctor.Invoke(nums);
            object box = Activator.CreateInstance(t);
            int n = 0;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType == typeof(float) && n < nums.Length) f.SetValue(box, nums[n++]);
            if (n < nums.Length) throw new LayoutError("too many numbers for " + t.Name);
            return box;
        }

        object Reference(string value, Type t, Node node)
        {
            string[] names = value.Trim('/').Split('/');
            Node target = roots.Find(r => r.name == names[0]);
            if (target == null) throw new LayoutError("no root " + names[0] + " for " + value);
            // A reference may not cross from one root's tree into another's, even in a scene file,
            // whereas Unity lets an object in a scene reference any object of that scene.
            if (target != node.root) throw new LayoutError(value + " is outside the tree of " + node.root.name);
            for (int k = 1; k < names.Length && target != null; k++) target = target.children.Find(c => c.name == names[k]);
            if (target == null) throw new LayoutError("no object at " + value);
            if (t.IsAssignableFrom(typeof(GameObject))) return target.go;
            if (t == typeof(Transform)) return target.go.transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                Component c = target.go.GetComponent(t);
                if (c == null) throw new LayoutError("no " + t.Name + " on " + value);
                return c;
            }
            throw new LayoutError(t.Name + " cannot take an object path");
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        // Simple component type name in the Game assembly: global namespace first, then UnityEngine, then any.
        internal static Type ComponentType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                List<Type> all = new List<Type>(typeof(Layout).Assembly.GetTypes());
                all.RemoveAll(t => !typeof(Component).IsAssignableFrom(t) || t.IsGenericTypeDefinition);
                for (int rank = 0; rank < 3; rank++)
                    foreach (Type t in all)
                        if ((t.Namespace == null ? 0 : t.Namespace == "UnityEngine" ? 1 : 2) == rank && !componentTypes.ContainsKey(t.Name))
                            componentTypes[t.Name] = t;
            }
            Type found;
            return componentTypes.TryGetValue(name, out found) ? found : null;
        }

        // key=value pairs; a value runs to the next blank outside quotes, () and [].
        IEnumerable<KeyValuePair<string, string>> Pairs(string s)
        {
            int i = 0;
            while (true)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                if (i >= s.Length) yield break;
                int eq = s.IndexOf('=', i);
                int end = eq < 0 ? s.Length : IndexOutside(s, ' ', eq + 1);
                if (end < 0) end = s.Length;
                if (eq < 0 || s.Substring(i, eq - i).IndexOf(' ') >= 0)
                {
                    int stop = s.IndexOf(' ', i);
                    Error("expected key=value at " + s.Substring(i, (stop < 0 ? s.Length : stop) - i));
                    if (stop < 0) yield break;
                    i = stop;
                    continue;
                }
                yield return new KeyValuePair<string, string>(s.Substring(i, eq - i), s.Substring(eq + 1, end - eq - 1));
                i = end;
            }
        }

        // Index of the first c at depth 0 (outside "quotes", () and []), from start; -1 if none.
        static int IndexOutside(string s, char c, int start)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < s.Length; i++)
            {
                char ch = s[i];
                if (quoted) { if (ch == '\\') i++; else if (ch == '"') quoted = false; continue; }
                if (ch == c && depth == 0) return i;
                if (ch == '"') quoted = true;
                else if (ch == '(' || ch == '[') depth++;
                else if (ch == ')' || ch == ']') depth--;
            }
            return -1;
        }

        static List<string> Split(string s)
        {
            List<string> parts = new List<string>();
            if (s.Trim().Length == 0) return parts;
            int start = 0, comma;
            while ((comma = IndexOutside(s, ',', start)) >= 0)
            {
                parts.Add(s.Substring(start, comma - start).Trim());
                start = comma + 1;
            }
            parts.Add(s.Substring(start).Trim());
            return parts;
        }

        static string Unquote(string s)
        {
            s = s.Trim();
            if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length - 1)
                {
                    i++;
                    sb.Append(s[i] == 'n' ? '\n' : s[i]);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}
