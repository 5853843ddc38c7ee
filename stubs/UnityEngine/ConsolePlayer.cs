// Stand-in for the Unity player's host (Unity is not here; see README): a console player that boots
// Scenes/Boot.scene and plays one command a line (wait, tap, press, release, drag, key, hold, free,
// type, slide, show, quit), each followed by one frame. Touches reach the game as NGUI's event
// messages (OnPress, OnClick, OnDragStart, OnDrag, OnDragEnd), keys through Input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class ConsolePlayer
    {
        static bool quit;

        public static void Main(string[] args)
        {
            Boot();
            string line;
            while (!quit && !EngineLoop.QuitRequested && (line = Console.In.ReadLine()) != null)
                Execute(line);
        }

        // Starts afresh: Boot.scene and its first frame. Returns what was printed.
        public static string Boot()
        {
            quit = false;
            return Capture(() =>
            {
                EngineLoop.Reset();
                SceneManagement.SceneManager.LoadScene("Boot");
                EngineLoop.Frame();
            });
        }

        // One command and the frame after it. Returns what was printed to standard output.
        public static string Execute(string line)
        {
            return Capture(() => Run(line.Trim()));
        }

        static string Capture(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter copy = new StringWriter();
            Console.SetOut(new Tee(old, copy));
            try { action(); }
            catch (FormatException e) { Console.WriteLine(e.Message); }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
            finally { Console.Out.Flush(); Console.SetOut(old); }
            return copy.ToString();
        }

        static void Run(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "quit": quit = true; return;
                case "wait": EngineLoop.Run(Number(rest)); return;
                case "tap": Tap(Unquote(rest)); break;
                case "press": Press(Unquote(rest), true); break;
                case "release": Press(Unquote(rest), false); break;
                case "drag": Drag(Unquote(Head(rest)), Number(Last(rest))); break;
                case "key": case "hold": case "free": Key(cmd, rest); break;
                case "type": TypeText(rest); break;
                case "slide": Slide(Unquote(Head(rest)), Number(Last(rest))); break;
                case "show": Show(); break;
                default: Console.WriteLine("unknown command: " + cmd); return;
            }
            EngineLoop.Frame();
        }

        // ---- finding objects by name or path end ----

        // The active object whose path (or name) ends with name; the UI is searched first. Of several,
        // those that take the kind of event asked are preferred, then the one on the deepest-drawn
        // panel, then the last in hierarchy order; which one was taken is printed. NAME#N takes the Nth match
        // in hierarchy order (rows of one prefab share a name).
        static GameObject Find(string name, Func<GameObject, bool> takes)
        {
            name = name.Trim('/');
            int nth = 0, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            List<GameObject> ui = new List<GameObject>(), other = new List<GameObject>();
            List<string> uiPaths = new List<string>(), otherPaths = new List<string>();
            foreach (GameObject root in new List<GameObject>(EngineLoop.Roots))
            {
                if (root == null) continue;
                bool isUi = root.GetComponentInChildren<UIRect>() != null || root.GetComponentInChildren<UIWidgetContainer>() != null;
                Walk(root.transform, root.name, name, isUi ? ui : other, isUi ? uiPaths : otherPaths);
            }
            List<GameObject> found = ui.Count > 0 ? ui : other;
            List<string> paths = ui.Count > 0 ? uiPaths : otherPaths;
            if (found.Count == 0) { Console.WriteLine("no such object: " + name); return null; }
            if (nth > 0) { if (nth <= found.Count) return found[nth - 1]; Console.WriteLine("no match #" + nth + ": " + name); return null; }
            bool anyTakes = found.Exists(g => takes(g));
            int best = -1, bestDepth = int.MinValue;
            for (int i = 0; i < found.Count; i++)
            {
                if (anyTakes && !takes(found[i])) continue;
                UIPanel panel = found[i].GetComponentInParent<UIPanel>();
                int depth = panel != null ? panel.depth : int.MinValue + 1;
                if (depth >= bestDepth) { bestDepth = depth; best = i; }
            }
            if (found.Count > 1) Console.WriteLine("(" + found.Count + " match " + name + ", took " + paths[best] + ")");
            return found[best];
        }

        static void Walk(Transform t, string path, string name, List<GameObject> found, List<string> paths)
        {
            if (!t.gameObject.activeInHierarchy) return;
            if (path == name || path.EndsWith("/" + name)) { found.Add(t.gameObject); paths.Add(path); }
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                Walk(c, path + "/" + c.name, name, found, paths);
            }
        }

        static bool Touchable(GameObject go)
        {
            return go.GetComponent<UIEventListener>() != null || go.GetComponent<UIButtonColor>() != null
                || go.GetComponent<UIToggle>() != null || go.GetComponent<UIDragDropItem>() != null
                || go.GetComponent<Collider>() != null;
        }

        // A touch cannot reach an object whose collider is off (NGUI raycasts colliders), nor a
        // button turned off with isEnabled.
        static bool Blocked(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            if (c != null) return !c.enabled;
            UIButton b = go.GetComponent<UIButton>();
            return b != null && b.blocked;
        }

        // An NGUI event message, sent only while the object is still there and active.
        static void Notify(GameObject go, string message, object arg = null)
        {
            if (go != null && go.activeInHierarchy) EngineLoop.Send(go, message, arg);
        }

        // ---- commands ----

        // An NGUI click: press, release, then OnClick (UIEventListener, UIButton, UIToggle, scripts).
        static void Tap(string name)
        {
            GameObject go = Find(name, Touchable);
            if (go == null) return;
            if (Blocked(go)) { Console.WriteLine("disabled: " + name); return; }
            Notify(go, "OnPress", true);
            Notify(go, "OnPress", false);
            Notify(go, "OnClick");
        }

        static void Press(string name, bool down)
        {
            GameObject go = Find(name, Touchable);
            if (go == null) return;
            if (Blocked(go)) { Console.WriteLine("disabled: " + name); return; }
            Notify(go, "OnPress", down);
        }

        // An NGUI drag of dx units sideways, held for one frame, then let go (no click follows a drag).
        // Outside a drag-drop item the drag also moves the scroll view the object sits in.
        static void Drag(string name, float dx)
        {
            GameObject go = Find(name, g => Touchable(g) || g.GetComponentInParent<UIScrollView>() != null);
            if (go == null) return;
            if (Blocked(go)) { Console.WriteLine("disabled: " + name); return; }
            UIScrollView view = go.GetComponent<UIDragDropItem>() == null ? go.GetComponentInParent<UIScrollView>() : null;
            if (view != null && !view.enabled) view = null;
            Notify(go, "OnPress", true);
            Notify(go, "OnDragStart");
            Notify(go, "OnDrag", new Vector2(dx, 0f));
            if (view != null) view.MoveRelative(new Vector3(dx, 0f, 0f));
            EngineLoop.Frame();
            Notify(go, "OnDragEnd");
            Notify(go, "OnPress", false);
            if (view != null) view.DragFinished();
        }

        static void Key(string cmd, string name)
        {
            KeyCode code;
            try { code = Input.ParseKey(name); }
            catch (ArgumentException) { Console.WriteLine("no such key: " + name); return; }
            if (cmd == "key") Input.Tap(code);
            else if (cmd == "hold") Input.Press(code);
            else Input.Release(code);
        }

        static void TypeText(string rest)
        {
            string name, text;
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                name = end < 0 ? rest.Substring(1) : rest.Substring(1, end - 1);
                text = end < 0 ? "" : rest.Substring(end + 1).Trim();
            }
            else
            {
                int sp = rest.IndexOf(' ');
                name = sp < 0 ? rest : rest.Substring(0, sp);
                text = sp < 0 ? "" : rest.Substring(sp + 1);
            }
            GameObject go = Find(name, g => g.GetComponent<UIInput>() != null);
            if (go == null) return;
            UIInput input = go.GetComponent<UIInput>();
            if (input == null) { Console.WriteLine("no input on " + name); return; }
            input.value = Unquote(text);
        }

        static void Slide(string name, float v)
        {
            GameObject go = Find(name, g => g.GetComponent<UIProgressBar>() != null);
            if (go == null) return;
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar == null) { Console.WriteLine("no slider on " + name); return; }
            bar.value = v;
        }

        // The active UI as a tree, two spaces a level, with label texts, sprite names, toggle,
        // slider and input values; in a battle also the player car's position and angle (degrees its nose
        // points above the road's direction, negative below).
        static void Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in new List<GameObject>(EngineLoop.Roots))
            {
                if (root == null || !root.activeInHierarchy) continue;
                if (root.GetComponentInChildren<UIRect>() == null && root.GetComponentInChildren<UIWidgetContainer>() == null) continue;
                Tree(root.transform, 0, sb);
            }
            int layer = LayerMask.NameToLayer("PlayerLayer");
            foreach (Rigidbody body in EngineLoop.ActiveComponents<Rigidbody>())
            {
                if (body.gameObject.layer != layer) continue;
                Vector3 p = body.transform.position;
                Vector3 f = body.transform.forward;
                sb.Append("player car ").Append(body.name).Append(" at (").Append(F(p.x)).Append(", ")
                  .Append(F(p.y)).Append(", ").Append(F(p.z)).Append(") angle ").Append(F((float)Math.Round(Math.Atan2(f.y, f.x) * Mathf.Rad2Deg))).Append('\n');
                break;
            }
            Console.Write(sb.ToString());
        }

        static void Tree(Transform t, int level, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', level * 2).Append(t.name);
            UILabel label = t.GetComponent<UILabel>();
            if (label != null) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            UISprite sprite = t.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [").Append(sprite.spriteName).Append(']');
            UI2DSprite sprite2D = t.GetComponent<UI2DSprite>();
            if (sprite2D != null && sprite2D.sprite2D != null) sb.Append(" [").Append(sprite2D.sprite2D.name).Append(']');
            UIToggle toggle = t.GetComponent<UIToggle>();
            if (toggle != null) sb.Append(toggle.value ? " (on)" : " (off)");
            UIProgressBar bar = t.GetComponent<UIProgressBar>();
            if (bar != null) sb.Append(" (").Append(F(bar.value)).Append(')');
            UIInput input = t.GetComponent<UIInput>();
            if (input != null) sb.Append(" input \"").Append(input.value).Append('"');
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), level + 1, sb);
        }

        // ---- words ----

        static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

        static float Number(string s)
        {
            float v;
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                throw new FormatException("not a number: " + s);
            return v;
        }

        static string Head(string rest)
        {
            int sp = rest.LastIndexOf(' ');
            return sp < 0 ? "" : rest.Substring(0, sp).Trim();
        }

        static string Last(string rest)
        {
            int sp = rest.LastIndexOf(' ');
            return sp < 0 ? rest : rest.Substring(sp + 1);
        }

        static string Unquote(string s)
        {
            s = s.Trim();
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        // Writes to standard output and keeps a copy for the caller.
        class Tee : TextWriter
        {
            readonly TextWriter a, b;
            public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
            public override Encoding Encoding { get { return a.Encoding; } }
            public override void Write(char value) { a.Write(value); b.Write(value); }
            public override void Write(string value) { a.Write(value); b.Write(value); }
            public override void Write(char[] buffer, int index, int count) { a.Write(buffer, index, count); b.Write(buffer, index, count); }
            public override void Flush() { a.Flush(); b.Flush(); }
        }
    }
}
