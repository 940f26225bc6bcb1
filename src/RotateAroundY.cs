/*
 * Spins the object about Y while enabled. Each update derives the yaw from the yaw and time
 * recorded at enable plus elapsed time times _degreesPerSecond, so the angle follows elapsed time
 * rather than summing steps; speeds below 0.001 do not rotate.
 */
using UnityEngine;
using Zenject;
using System;
using UniRx;

public class RotateAroundY : MonoBehaviour {

	[Inject]
    IUpdateManager UpdateManager;
	[Inject]
	ITime Time;

	[SerializeField]
	float _degreesPerSecond = 30f;

	IDisposable _disposable;

	void OnEnable()
	{
		if (_degreesPerSecond < 0.001f) {
			return;
		}

		var startYaw = this.transform.GetYaw ();
		float now = Time.time;

		_disposable = UpdateManager.UpdateAsObservable().Subscribe(
			_ => 
			{
				this.transform.SetYaw(startYaw + ((Time.time - now) * _degreesPerSecond));
			}
		);
	}

	void OnDisable()
	{
		if (_disposable != null) {
			_disposable.Dispose ();
		}
	}
}
