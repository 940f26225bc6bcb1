using UnityEngine;

//Proxy around UnityEngine.Time to make it easy to substitute during unit testing.
public interface ITime
{
	float time { get; }

	float timeSinceLevelLoad { get; }

	float deltaTime { get; }

	float fixedTime { get; }

	float unscaledTime { get; }

	/// <summary>
	/// The unscaled values keep running when timeScale is 0, for example in a paused UI.
	/// </summary>
	float unscaledDeltaTime { get; }

	float fixedDeltaTime { get; set; }

	float maximumDeltaTime { get; set; }

	float smoothDeltaTime { get; }

	/// <summary>
	/// A value of 0 pauses scaled time and fixed updates.
	/// </summary>
	float timeScale {get; set;}

	int frameCount { get; }

	int renderedFrameCount { get; }

	float realtimeSinceStartup { get; }

	int captureFramerate { get; set; }
}
