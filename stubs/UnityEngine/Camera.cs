// Stand-in for UnityEngine.Camera (Unity is not here; see README): a plain orthographic mapping
// between the world and the Screen.width x Screen.height screen; renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// Read-only here and always the screen's width over height, while Unity's aspect can also
        /// be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The enabled camera tagged MainCamera, as in Unity.
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineLoop.ActiveComponents<Camera>())
                    if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>
        /// Uses the orthographic mapping even when orthographic is false, unlike Unity, which then
        /// projects in perspective.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(p.x / (2f * orthographicSize * aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), transform.rotation * Vector3.forward);
        }
    }
}
