/*
 * Pauses the sibling RotateAroundY while the user drags and restarts it _startRotatingDelay
 * seconds after release. A drag stops rotation and cancels any pending restart, and each release
 * schedules a new restart. ResetRotateDisposable disposes the previous timer before storing the
 * new one, so at most one restart is pending.
 */
using UnityEngine;
using Zenject;
using System;
using UniRx;

public class RotateIfNotDragged : MonoBehaviour 
{
	[SerializeField]
	private float _startRotatingDelay = 2f;

	[Inject]
	private ITimerManager TimerManager;
	[Inject]
	private ITouchInput TouchInput;

	CompositeDisposable _disposables;
	IDisposable _startRotateDisposable;
	RotateAroundY _rotateAroundY;

	private void StartRotate()
	{
		_rotateAroundY.enabled = true;
	}

	private void StopRotate(Vector2 position)
	{
		ResetRotateDisposable (null);

		_rotateAroundY.enabled = false;
	}

	private void ResetRotate()
	{
		ResetRotateDisposable (TimerManager.ObserveAfter (_startRotatingDelay).Subscribe (_ => StartRotate()));
	}

	void ResetRotateDisposable(IDisposable disposable = null)
	{
		if (_startRotateDisposable != null) {
			_startRotateDisposable.Dispose ();
		}

		_startRotateDisposable = disposable;
	}

	void OnEnable()
	{
		_rotateAroundY = this.RequireComponent<RotateAroundY> ();
		_rotateAroundY.enabled = true;

		_disposables = new CompositeDisposable ();

		TouchInput.ObserveDrag ().Subscribe (StopRotate).AddTo (_disposables);
		TouchInput.ObserveRelease ().Subscribe ((_) => ResetRotate()).AddTo (_disposables);

		StartRotate ();
	}

	void OnDisable()
	{
		// With no argument this only cancels a pending restart, so it cannot fire after disable.
		ResetRotateDisposable ();

		if (_disposables != null) {
			_disposables.Dispose ();
		}
	}
}
