// Stand-in for Unity's Screen: the size of the (undrawn) display in pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }
}
