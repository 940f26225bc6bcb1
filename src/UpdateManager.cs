/*
 * Exposes UpdateManagerCore as an IUpdateManager and drives its Update from Unity's per-frame
 * Update, so callbacks run only while this component is active and enabled.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

public class UpdateManager : MonoBehaviour, IUpdateManager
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


	private void Update()
	{
		_core.Update();
	}
}
