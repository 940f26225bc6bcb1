/*
 * Follows an ITransform target with a settable transition time that can be reset, sets yaw, and
 * moves to a position, reporting through a Unit stream.
 */
using System;
using UnityEngine;
using UniRx;

public interface IFollowCameraController{
	ITransform FollowTarget {get; set;}
	float TargetTransitionTime {get; set;}
	void ResetTargetTransitionTime();
	IObservable<Unit> MoveTo(Vector3 position);
	void SetYaw(float yaw);
}
