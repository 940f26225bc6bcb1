// Stand-in for Unity's UnityEngine.Screen, Resolution, ScreenOrientation, SleepTimeout, Display and Cursor (Unity is not
// on these machines): one portrait 1080x1920 screen at 96 dpi; SetResolution and the settings keep what is set.
namespace UnityEngine
{
    public static class Screen
    {
        static Resolution s_Current = new Resolution { width = 1080, height = 1920, refreshRate = 60 };

        public static int width { get { return s_Current.width; } }
        public static int height { get { return s_Current.height; } }
        public static float dpi { get { return 96f; } }
        public static Resolution currentResolution { get { return s_Current; } }
        public static Resolution[] resolutions { get { return new[] { s_Current }; } }
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            // The new size shows at once in width, height and currentResolution, where Unity
            // applies it only after the current frame ends; a refresh rate of 0 or less keeps the
            // old one.
            s_Current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : s_Current.refreshRate };
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public enum ScreenOrientation { Portrait = 1, AutoRotation = 5 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Display
    {
        public static Display[] displays = { new Display() };
        public static Display main { get { return displays[0]; } }
        public static Vector3 RelativeMouseAt(Vector3 inputMouseCoordinates) { return inputMouseCoordinates; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
