/*
 * Implements ITime by forwarding to Unity's static Time class; the setters change frame timing for
 * the whole application.
 */
using UnityEngine;

public class DiTime : ITime
{

	public float time {get {return Time.time;}}

	public float timeSinceLevelLoad {get {return Time.timeSinceLevelLoad;}}

	public float deltaTime {get {return Time.deltaTime;}}

	public float fixedTime {get {return Time.fixedTime;}}

	public float unscaledTime {get {return Time.unscaledTime;}}

	public float unscaledDeltaTime {get {return Time.unscaledDeltaTime;}}

	public float fixedDeltaTime {get {return Time.fixedDeltaTime;} set {Time.fixedDeltaTime = value;}}

	public float maximumDeltaTime {get {return Time.maximumDeltaTime;} set {Time.maximumDeltaTime = value;}}

	public float smoothDeltaTime {get {return Time.smoothDeltaTime;}}

	/// <summary>
	/// Scales deltaTime, time and fixedTime, while the unscaled properties ignore it. At 0.5, a
	/// 0.02-second frame reports a deltaTime of 0.01.
	/// </summary>
	public float timeScale {get {return Time.timeScale;} set {Time.timeScale = value;}}

	public int frameCount {get {return Time.frameCount;}}

	public int renderedFrameCount {get {return Time.renderedFrameCount;}}

	public float realtimeSinceStartup {get {return Time.realtimeSinceStartup;}}

	/// <summary>
	/// When above zero, time advances by 1/captureFramerate per frame regardless of real time. For
	/// example, 25 gives steps of 0.04 seconds.
	/// </summary>
	public int captureFramerate {get {return Time.captureFramerate;} set {Time.captureFramerate = value;}}
}
