using UnityEngine;

public class DiHandheld : IHandheld
{
	public bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
	{
		return Handheld.PlayFullScreenMovie(path, bgColor, controlMode, scalingMode);
	}

	public bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
	{
		return Handheld.PlayFullScreenMovie(path, bgColor, controlMode);
	}

	public bool PlayFullScreenMovie(string path, Color bgColor)
	{
		return Handheld.PlayFullScreenMovie(path, bgColor);
	}

	public bool PlayFullScreenMovie(string path)
	{
		return Handheld.PlayFullScreenMovie(path);
	}

	public void Vibrate()
	{
		Handheld.Vibrate();
	}

	public void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
	{
		Handheld.SetActivityIndicatorStyle(style);
	}

	public int GetActivityIndicatorStyle()
	{
		return Handheld.GetActivityIndicatorStyle();
	}

	public void StartActivityIndicator()
	{
		#if UNITY_IOS
		Handheld.StartActivityIndicator();
		#endif
	}

	public void StopActivityIndicator()
	{
		#if UNITY_IOS
		Handheld.StopActivityIndicator();
		#endif
	}

	public void ClearShaderCache()
	{
		Handheld.ClearShaderCache();
	}
}
