/*
 * Destroys its game object once the timer fires after _delay, counting from when the object is
 * rented. Returning the object to the pool, or destroying it, cancels that pending timer
 * subscription.
 */
using System;
using Zenject;
using UnityEngine;
using UnityEngine.Serialization;

#pragma warning disable 0649

public class DestroyWithDelay : MonoBehaviour, IPoolable
{
	[FormerlySerializedAs("delay")]
	[SerializeField] float _delay;

	IDisposable _disposable;

	[Inject] ITimerManager                TimerManager;
	[Inject] IUnityObjectManager          UnityObjectManager;
	
	public void BeforeRent()
	{
		_disposable =
			TimerManager
				.ObserveAfter(_delay)
				.Subscribe(()=>UnityObjectManager.Destroy(gameObject));
	}

	public void BeforeReturn()
	{
		// Disposing here stops a timer from destroying an object that is already back in the pool.
		// _disposable stays null until the first rent.
		_disposable?.Dispose();
	}

	void OnDestroy()
	{
		BeforeReturn();
	}

#pragma warning restore 0649

}
