// Plain stand-in for the Unity engine (UnityEngine): Screen, a fixed 1024 x 768 window.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1024; }
        }

        public static int height
        {
            get { return 768; }
        }

        public static bool showCursor { get; set; } = true;
    }
}
