// Stand-in for the Unity player's frame loop and object registry (Unity is not here; see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Invocation { public MonoBehaviour owner; public string method; public double due; }
        class PendingDestroy { public Object obj; public double due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static GameObject assetRoot;
        static double fixedAccumulator;
        const double Eps = 1e-6;

        public static bool QuitRequested { get; set; }
        public static string BaseDirectory { get { return AppContext.BaseDirectory; } }

        // SceneManager's hook, run at the start of each frame.
        internal static Action BeforeFrame;

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                var roots = new List<GameObject>();
                foreach (GameObject go in objects)
                    if (!go.destroyed && go != assetRoot && go.transform.parent == null) roots.Add(go);
                return roots;
            }
        }

        // An inactive holder for asset templates: not a scene root, survives scene loads, gone at Reset.
        internal static Transform AssetRoot
        {
            get
            {
                if (assetRoot == null)
                {
                    assetRoot = new GameObject("AssetRoot");
                    assetRoot.activeFlag = false;
                    assetRoot.dontDestroyOnLoad = true;
                }
                return assetRoot.transform;
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            assetRoot = null;
            fixedAccumulator = 0;
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            Application.ResetCallbacks();
            Random.Reset();
            PhysicsWorld.Reset();
            DG.Tweening.DOTween.Clear();
            QuitRequested = false;
        }

        public static void Run(float seconds)
        {
            // Frames are counted at a fixed 60 per simulated second, so Run(0.5f) runs 30 frames
            // and Run(0.01f) rounds to 1; a Unity player's frame rate is not fixed.
            int n = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            BeforeFrame?.Invoke();
            Time.Advance();
            StartPending();
            fixedAccumulator += Time.scaledDelta;
            float step = Time.fixedDeltaTime;
            while (step > 0 && fixedAccumulator + Eps >= step)
            {
                fixedAccumulator -= step;
                Time.inFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    PhysicsWorld.Step(step);
                }
                finally { Time.inFixedStep = false; }
            }
            Broadcast("Update");
            DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame here with no events; Unity calls OnGUI at least twice
            // per frame, for layout and for repaint, and again for each input event.
            Broadcast("OnGUI");
            RunCoroutines(true);
            // Objects destroyed this frame go only after the end-of-frame coroutines have run;
            // Unity finishes pending destruction before rendering, so its WaitForEndOfFrame
            // coroutines no longer see them.
            RunDestroyQueue();
            objects.RemoveAll(go => go.destroyed);
            Input.EndFrame();
        }

        // ---- registry ----

        internal static void Register(GameObject go) { objects.Add(go); }

        // Every live GameObject in creation order (new ones appended while iterating are visited too).
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
                if (!objects[i].destroyed) yield return objects[i];
        }

        internal static IEnumerable<T> ActiveComponents<T>() where T : Component
        {
            var found = new List<T>();
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t && !(c is Behaviour b && !b.enabledFlag)) found.Add(t);
            }
            return found;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && (found == null || m.GetParameters().Length < found.GetParameters().Length)) found = m;
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static void Send(GameObject go, string message, object arg = null)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabledFlag && !mb.destroyed) Call(mb, message, arg);
        }

        static void Broadcast(string message)
        {
            int n = objects.Count;
            for (int i = 0; i < n; i++)
            {
                GameObject go = objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.enabledFlag && !mb.destroyed && go.activeInHierarchy) Call(mb, message);
            }
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (GameObject go in LiveObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.started && mb.enabledFlag && !mb.destroyed && go.activeInHierarchy)
                        {
                            mb.started = any = true;
                            Call(mb, "Start");
                        }
                }
                if (!any) break;
            }
        }

        // ---- lifecycle ----

        internal static Component CreateComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("Cannot add a component of type " + type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            return c;
        }

        // Awake once, then OnEnable if enabled; for a script whose object is active in the hierarchy.
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (mb.enabledFlag) Wake(mb);
            else Disable(mb);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after) return;
            if (after) Activate(go);
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag && !child.destroyed && child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    StopCoroutines(mb, co => true);
                    Disable(mb);
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag && !child.destroyed) Deactivate(child.gameObject);
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new PendingDestroy { obj = obj, due = t <= 0f ? double.MinValue : Time.scaledTime + t });
        }

        static void RunDestroyQueue()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = destroyQueue.FindAll(d => d.due <= Time.scaledTime + Eps);
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(d => due.Contains(d));
                foreach (PendingDestroy d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyObject(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.go.activeInHierarchy) Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyObject(GameObject go)
        {
            var tree = new List<GameObject>();
            Collect(go.transform, tree);
            if (go.activeInHierarchy) Deactivate(go);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            Transform p = go.transform.parent;
            if (p != null) p.children.Remove(go.transform);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t.children) Collect(child, into);
        }

        // ---- invokes and coroutines ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new Invocation { owner = mb, method = method, due = Time.scaledTime + time });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > Time.scaledTime + Eps) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                if (FindMethod(i.owner.GetType(), i.method) == null)
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method);
            }
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine, methodName = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)mb && which(co)) co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.endOfFrame != endOfFrame) continue;
                if (!endOfFrame)
                {
                    if (Time.frames < co.resumeFrame || Time.scaledTime + Eps < co.resumeTime) continue;
                    if (co.waitFor is AsyncOperation op && !op.isDone) continue;
                }
                co.endOfFrame = false;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.resumeTime = 0;
            co.resumeFrame = Time.frames + 1;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Anything else yielded, null included, resumes on the next frame through the
                // resumeFrame set above; Unity gives its other yield instructions, such as
                // WaitForFixedUpdate, waits of their own.
                if (y is WaitForSeconds w) co.resumeTime = Time.scaledTime + w.seconds;
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y is AsyncOperation) co.waitFor = y;
                return;
            }
        }

        // ---- cloning (Instantiate) ----

        internal static GameObject Clone(GameObject original, Transform parent, bool keepName)
        {
            return Clone(original, parent, keepName, null, null);
        }

        internal static GameObject Clone(GameObject original, Transform parent, bool keepName, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(original, map, pairs);
            copy.activeFlag = false;
            if (!keepName) copy.name = original.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            else if (original.transform.parent != null)
            {
                copy.transform.localPosition = original.transform.position;
                copy.transform.localRotation = original.transform.rotation;
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            bool before = copy.activeInHierarchy;
            copy.activeFlag = original.activeFlag;
            ActiveChanged(copy, before);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(original.name) { layer = original.layer, tag = original.tag };
            copy.activeFlag = original.activeFlag;
            map[original] = copy;
            Transform from = original.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                Component made = CreateComponent(copy, c.GetType());
                if (c is Behaviour b) ((Behaviour)made).enabledFlag = b.enabledFlag;
                map[c] = made;
                pairs.Add(new KeyValuePair<Component, Component>(c, made));
            }
            foreach (Transform child in from.children)
                CopyTree(child.gameObject, map, pairs).transform.SetParent(to, false);
            return copy;
        }

        // Copies the fields Unity would serialize (any access); the rest keep the new object's initial values.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && Copyable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            // A list or array of lists or arrays is copied here as well, while Unity does not
            // serialize such nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null field of a serializable class type stays null in the copy, and through map a
            // plain object held by several fields stays one shared object; Unity's serializer
            // fills such a null field with a new instance and copies the object separately for
            // each field that holds it.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object done;
            if (map.TryGetValue(v, out done)) return done;
            if (v is Object) return v;
            if (v is Array a)
            {
                Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                return arr;
            }
            if (v is IList list)
            {
                var made = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) made.Add(CopyValue(item, map));
                return made;
            }
            Type type = v.GetType();
            object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
