/*
 * Runs UpdateManagerCore subscriptions from Unity's LateUpdate, so they tick once per frame after
 * every MonoBehaviour Update; other members forward to the core.
 */
using System;
using UnityEngine;

public class LateUpdateManager : MonoBehaviour, IUpdateManager
{
	private readonly UpdateManagerCore _core = new UpdateManagerCore();

	public void Subscribe(Action action)
	{
		_core.Subscribe(action);
	}

	public void Unsubscribe(Action action)
	{
		_core.Unsubscribe(action);
	}

	public void When(Func<bool> condition, Action done)
	{
		_core.When(condition, done);
	}

	public void CancelWhen(Action done)
	{
		_core.CancelWhen(done);
	}

	private void LateUpdate()
	{
		_core.Update();
	}
}
