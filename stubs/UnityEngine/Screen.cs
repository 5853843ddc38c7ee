// Stand-in for UnityEngine.Screen (Unity is not here; see README): a fixed 1280 x 720 screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
}
