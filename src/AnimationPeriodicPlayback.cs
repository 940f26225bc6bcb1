/*
 * While ShakeEnabled is on, this replays one animation clip repeatedly with a random pause between
 * plays. Turning it on queues a timer, and each firing restarts the clip and queues the next
 * timer. Turning it off, or destroying the object, disposes the pending timer and ends the chain.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class AnimationPeriodicPlayback : MonoBehaviour
{
	private bool _shakeEnabled_internal;

	[SerializeField]
	private Vector2 delayRange;

	[SerializeField]
	private AnimationClip clip;

	[Inject]
	private ITimerManager TimerManager;

	[InjectOptional(Id = "FromComponent")]
	private Animation Animation;

	private IDisposable _disposable;

	public bool ShakeEnabled
	{
		get
		{
			return _shakeEnabled_internal;
		}
		set
		{
			// Acting only on a real change means a second true assignment does not start a
			// parallel timer chain.
			if (_shakeEnabled_internal != value)
			{
				_shakeEnabled_internal = value;
				if (value)
				{
					QueueShake();
				}
				else
				{
					Cleanup();
				}
			}
		}
	}

	private void QueueShake()
	{
		// Both ends are inclusive, so a range of (2, 5) waits somewhere between 2 and 5 seconds.
		float time = UnityEngine.Random.Range(delayRange.x, delayRange.y);
		_disposable = TimerManager.ObserveAfter(time).Subscribe(delegate()
		{
			Shake();
		});
	}

	private void Shake()
	{
		// If no Animation was injected, nothing plays and no further timer is queued.
		if (ShakeEnabled && Animation != null)
		{
			Animation.Stop();
			Animation.Play(clip.name);
			QueueShake();
		}
	}

	private void Cleanup()
	{
		if (_disposable != null)
		{
			_disposable.Dispose();
		}
	}

	private void OnDestroy()
	{
		Cleanup();
	}
}
