// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer and Material (Unity is not here;
// see README): they keep their state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
        }

        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        Material shared, own;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial { get { return own ?? shared; } set { shared = value; own = null; } }

        // Reading material gives this renderer its own copy, as in Unity.
        public Material material
        {
            get
            {
                if (own == null) { own = shared != null ? new Material(shared) : new Material(); own.name = (shared != null ? shared.name : "Default") + " (Instance)"; }
                return own;
            }
            set { own = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }
}
