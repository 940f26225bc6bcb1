// Stand-in for Unity's UnityEngine.Handheld and its enums (Unity is not on these machines): no movie plays and nothing
// vibrates; the activity indicator style keeps what is set.
namespace UnityEngine
{
    public static class Handheld
    {
        static int s_IndicatorStyle = (int)AndroidActivityIndicatorStyle.DontShow;

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full, FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit) { return false; }
        public static bool PlayFullScreenMovie(string path) { return false; }
        public static void Vibrate() { }
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { s_IndicatorStyle = (int)style; }
        public static int GetActivityIndicatorStyle() { return s_IndicatorStyle; }
        public static void ClearShaderCache() { }
    }

    public enum FullScreenMovieControlMode { Full = 0 }
    public enum FullScreenMovieScalingMode { AspectFit = 1 }
    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0 }
}
