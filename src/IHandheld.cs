/*
 * Declares mobile device calls for full-screen movie playback, vibration, the activity indicator
 * and clearing the shader cache.
 */
using UnityEngine;

public interface IHandheld {
    /// <summary>
    /// Each shorter overload drops one more argument: first the scaling mode, then the control
    /// mode, then the background color.
    /// </summary>
    bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode);
    bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode);
    bool PlayFullScreenMovie(string path, Color bgColor);
    bool PlayFullScreenMovie(string path);
    void Vibrate();
    void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style);
    int GetActivityIndicatorStyle();
    void StartActivityIndicator();
    void StopActivityIndicator();
    void ClearShaderCache();
}
