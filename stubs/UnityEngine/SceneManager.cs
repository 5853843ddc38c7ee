// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity is not here; see README): a scene is the layout file
// <BaseDirectory>/Scenes/<name>.scene; a load is carried out at the start of the next frame (EngineLoop.BeforeFrame).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        // Loads asked for and not yet carried out, in order; one held by allowSceneActivation = false holds the rest.
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();

        public static void LoadScene(string sceneName)
        {
            Queue(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Queue(sceneName);
        }

        static AsyncOperation Queue(string sceneName)
        {
            string file = Path.Combine(EngineLoop.BaseDirectory, "Scenes", sceneName + ".scene");
            if (!File.Exists(file))
            {
                Console.Error.WriteLine("Scene '" + sceneName + "' couldn't be loaded: there is no Scenes/" + sceneName + ".scene");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(file, op));
            EngineLoop.BeforeFrame -= Tick;
            EngineLoop.BeforeFrame += Tick;
            return op;
        }

        // Start of a frame: the loads whose activation is allowed replace the scene; a held one waits at 0.9.
        internal static void Tick()
        {
            while (pending.Count > 0)
            {
                AsyncOperation op = pending[0].Value;
                if (!op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    return;
                }
                string file = pending[0].Key;
                pending.RemoveAt(0);
                Activate(file);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void Clear()
        {
            pending.Clear();
        }

        internal static AsyncOperation Done()
        {
            AsyncOperation op = new AsyncOperation();
            op.progress = 1f;
            op.isDone = true;
            return op;
        }

        // Destroys every root that is not DontDestroyOnLoad, then clones the scene's roots, keeping their names.
        static void Activate(string file)
        {
            List<GameObject> templates = Resources.Layout(file);
            foreach (GameObject go in new List<GameObject>(EngineLoop.Roots))
                if (!go.dontDestroyOnLoad) Object.DestroyImmediate(go);
            foreach (GameObject template in templates)
                EngineLoop.Clone(template, null, true);
        }
    }
}
