/*
 * Holds per-update subscribers for owners that call Update each tick. Subscribe and Unsubscribe
 * are queued and applied at the start and end of Update, so changes a subscriber makes take effect
 * after the loop without disturbing it.
 */
using System;

public class UpdateManagerCore : IUpdateManager
{
	private readonly System.Collections.Generic.HashSet<Action> _subscriptions
		= new System.Collections.Generic.HashSet<Action>();
	private readonly System.Collections.Generic.List<Action> _pendingChanges
		= new System.Collections.Generic.List<Action>();
	private readonly System.Collections.Generic.Dictionary<Action, Action> _unsubForDone
		= new System.Collections.Generic.Dictionary<Action, Action>();

	public void Subscribe(Action action)
	{
		_pendingChanges.Add(() => _subscriptions.Add(action));
	}

	public void Unsubscribe(Action action)
	{
		_pendingChanges.Add(() => _subscriptions.Remove(action));
	}

	/// <summary>
	/// Calls done at once if the condition already holds. Otherwise it polls the condition each
	/// Update, calls done once, then removes the poll through CancelWhen. A done action can wait in
	/// only one When at a time, because a second Add throws.
	/// </summary>
	public void When(Func<bool> condition, Action done)
	{
		if (condition())
		{
			done();
			return;
		}

		var updateAction = ((Action)(() =>
		{
			if (condition())
			{
				done();
				CancelWhen(done);
			}
		})).Lambda();
		var unsubDone = ((Action)(() => Unsubscribe(updateAction))).Lambda();

		_unsubForDone.Add(done, unsubDone);
		Subscribe(updateAction);
	}

	public void CancelWhen(Action done)
	{
		var cancel = _unsubForDone.TryGetValue(done);
		if (cancel != null)
		{
			cancel();
			_unsubForDone.Remove(done);
		}
	}

	public void Update()
	{
		UpdateSubscribers();

		if (_subscriptions.Count > 0)
		{
			foreach (var sub in _subscriptions)
			{
				sub();
			}
		}

		UpdateSubscribers();
	}

	private void UpdateSubscribers()
	{
		if (_pendingChanges.Count > 0)
		{
			foreach (var pending in _pendingChanges)
			{
				pending();
			}
			_pendingChanges.Clear();
		}
	}
}
