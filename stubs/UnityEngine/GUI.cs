// Stand-in for UnityEngine.GUI, GUILayout, GUILayoutOption, GUIStyle and Gizmos (Unity is not here;
// see README): nothing is drawn; a window runs its function, buttons are never clicked.
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;

        public static void DragWindow() { }
    }

    public sealed class GUILayoutOption { }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// The string is ignored and a blank style is returned; Unity looks up a style of that name
        /// in the current GUI skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
    }

    public class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            func(id);
            return screenRect;
        }

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
