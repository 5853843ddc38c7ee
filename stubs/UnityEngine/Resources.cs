// Stand-in for UnityEngine.Resources (Unity is not here; see README): reads <BaseDirectory>/Resources/<path>.<ext>.
// .prefab -> a template GameObject built once from its layout under EngineLoop.AssetRoot; .json/.txt -> TextAsset;
// any other file -> a blank asset of the type asked (a template GameObject holding it when it is a component).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, List<GameObject>> layouts = new Dictionary<string, List<GameObject>>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string file in Files(path))
            {
                Object o = LoadFile(file, systemTypeInstance);
                if (o != null) return o;
            }
            return null;
        }

        // Every file in the folder at path (or the files named path) that loads as T, by file name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(EngineLoop.BaseDirectory, "Resources", path.Trim('/'));
            List<string> files = Directory.Exists(dir) ? new List<string>(Directory.GetFiles(dir)) : Files(path);
            files.Sort(StringComparer.Ordinal);
            List<T> found = new List<T>();
            foreach (string file in files)
            {
                T o = LoadFile(file, typeof(T)) as T;
                if (o != null) found.Add(o);
            }
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return SceneManagement.SceneManager.Done();
        }

        // EngineLoop.Reset: forget every loaded asset and template, and any scene load not yet carried out.
        internal static void ClearCache()
        {
            assets.Clear();
            layouts.Clear();
            SceneManagement.SceneManager.Clear();
        }

        // The roots of a layout file (prefab or scene), built once under EngineLoop.AssetRoot, where no lifecycle runs.
        // A prefab's root is named after its file, as in Unity.
        internal static List<GameObject> Layout(string file)
        {
            List<GameObject> roots;
            if (!layouts.TryGetValue(file, out roots))
                roots = UnityEngine.Layout.Build(file, EngineLoop.AssetRoot, built =>
                {
                    layouts[file] = built;
                    if (file.EndsWith(".prefab") && built.Count > 0) built[0].name = Path.GetFileNameWithoutExtension(file);
                    if (file.EndsWith(".prefab") && built.Count > 1) Console.Error.WriteLine(file + ": a prefab has one root; the others are ignored");
                });
            return roots;
        }

        // The files named <path>.<any ext>: .prefab first, then text, then the rest.
        static List<string> Files(string path)
        {
            string full = Path.Combine(EngineLoop.BaseDirectory, "Resources", path.Trim('/'));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            List<string> files = new List<string>();
            if (name.Length == 0 || !Directory.Exists(dir)) return files;
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == name) files.Add(f);
            files.Sort((a, b) => Rank(a) != Rank(b) ? Rank(a) - Rank(b) : string.CompareOrdinal(a, b));
            return files;
        }

        static int Rank(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext == ".prefab" ? 0 : ext == ".json" || ext == ".txt" ? 1 : 2;
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            bool component = typeof(Component).IsAssignableFrom(type);
            if (ext == ".prefab")
            {
                List<GameObject> roots = Layout(file);
                if (roots.Count == 0) return null;
                if (component) return roots[0].GetComponent(type);
                return type.IsInstanceOfType(roots[0]) ? roots[0] : null;
            }
            bool text = ext == ".json" || ext == ".txt";
            string key = text ? file : file + "|" + type.FullName;
            Object asset;
            if (assets.TryGetValue(key, out asset)) return type.IsInstanceOfType(asset) ? asset : null;
            if (text) asset = new TextAsset(File.ReadAllText(file));
            else if (component || type == typeof(GameObject))
            {
                GameObject go = new GameObject(name);
                go.transform.parent = EngineLoop.AssetRoot;
                asset = type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : go.AddComponent(type);
            }
            else
            {
                Type made = type != typeof(Object) ? type : ext == ".png" ? typeof(Texture2D) : ext == ".wav" ? typeof(AudioClip) : type;
                try { asset = (Object)Activator.CreateInstance(made, true); }
                catch (Exception) { return null; }
            }
            asset.name = name;
            assets[key] = asset;
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }
}
