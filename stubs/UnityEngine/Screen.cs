// Stand-in for Unity's Screen: a 1280x720 display at 160 dpi unless the host sets another size.
namespace UnityEngine
{
    public static class Screen
    {
        internal static int widthValue = 1280;
        internal static int heightValue = 720;

        public static int width
        {
            get { return widthValue; }
        }

        public static int height
        {
            get { return heightValue; }
        }

        public static float dpi
        {
            get { return 160f; }
        }
    }
}
