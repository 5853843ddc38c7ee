// Stand-in for UnityEngine.Texture, Texture2D, Sprite and AudioClip (Unity is not here; see README):
// blank assets that keep only their sizes.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y), name = texture != null ? texture.name : "" };
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// This is always 0 here; Unity gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }
}
