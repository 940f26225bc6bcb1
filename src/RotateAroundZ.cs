/*
 * Spins the object about Z while enabled. Each update derives the roll from the roll and time
 * recorded at enable plus elapsed time times _degreesPerSecond, so the angle follows elapsed time;
 * speeds below 0.001 do not rotate.
 */
using UnityEngine;
using Zenject;
using System;
using UniRx;

public class RotateAroundZ : MonoBehaviour {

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

		var startRoll = this.transform.GetRoll ();
		float now = Time.time;

		_disposable = UpdateManager.UpdateAsObservable().Subscribe(
			_ => 
			{
				this.transform.SetRoll(startRoll + ((Time.time - now) * _degreesPerSecond));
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
