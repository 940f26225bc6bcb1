/*
 * Dispatches button presses to subscribed actions once per update tick. Subscribe and Unsubscribe
 * only queue requests per input type. OnInject registers Update on the injected update manager,
 * and Dispose removes it. Update applies the queues, polls each subscribed button name through the
 * per-type check in _inputCheck, then applies the queues again. Requests a handler makes during
 * dispatch therefore take effect at the end of that same tick, without altering the dictionaries
 * being enumerated.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Zenject;

public class InputManager : IInputManager, IDisposable
{
	/// <summary>
	/// Static, so the warning is logged once per process rather than once per instance.
	/// </summary>
	private static bool _loggedWarning;

	private class Subscription
	{
		public string name;
		public Action action;

		public Subscription(string name, Action action)
		{
			this.name = name;
			this.action = action;
		}
	}

	/// <summary>
	/// Input type, then button name, then actions in subscription order; a list may hold the same
	/// action more than once.
	/// </summary>
	private readonly Dictionary<int, Dictionary<string, List<Action>>> _subscriptions
		= new Dictionary<int, Dictionary<string, List<Action>>>();

	private readonly Dictionary<int, List<Subscription>> _pendingSubscribes
		= new Dictionary<int, List<Subscription>>();

	private readonly Dictionary<int, List<Subscription>> _pendingUnsubscribes
		= new Dictionary<int, List<Subscription>>();

	private Dictionary<int, Func<string, bool>> _inputCheck;

	[Inject] private IInput Input;
	[Inject] private IUpdateManager UpdateManager;

	[Inject]
	private void OnInject()
	{
		UpdateManager.Subscribe(Update);

		// Each input type that gets subscriptions needs an entry here, because Update indexes this
		// dictionary directly and a missing type throws KeyNotFoundException.
		_inputCheck = new Dictionary<int, Func<string, bool>>
		{
			{
				(int) InputType.ButtonDown, name => Input.GetKeyDown(name)
			}
		};

		if (!_loggedWarning)
		{
			_loggedWarning = true;
			Debug.LogWarning("TODO: ThrottledUpdateManager Subscribe and Unsubscribe called in the same frame will not work reliably, see IUpdateManager for fix.");
		}
	}

	public void Subscribe(string buttonName, Action action)
	{
		Subscribe(InputType.ButtonDown, buttonName, action);
	}

	public void Subscribe(InputType inputType, string buttonName, Action action)
	{
		List<Subscription> pendingSubscribes;
		if (!_pendingSubscribes.TryGetValue((int) inputType, out pendingSubscribes))
		{
			_pendingSubscribes[(int) inputType] = new List<Subscription>();
		}

		_pendingSubscribes[(int) inputType].Add(new Subscription(buttonName, action));
	}

	public void Unsubscribe(string buttonName, Action action)
	{
		Unsubscribe(InputType.ButtonDown, buttonName, action);	
	}

	public void Unsubscribe(InputType inputType, string buttonName, Action action)
	{
		List<Subscription> pendingUnsubscribes;
		if (!_pendingUnsubscribes.TryGetValue((int) inputType, out pendingUnsubscribes))
		{
			_pendingUnsubscribes[(int) inputType] = new List<Subscription>();
		}

		_pendingUnsubscribes[(int) inputType].Add(new Subscription(buttonName, action));
	}

	public void Dispose()
	{
		UpdateManager.Unsubscribe(Update);
	}

	private void Update()
	{
		UpdateSubscribers();

		if (_subscriptions.Count > 0)
		{
			foreach (var inputType in _subscriptions)
			{
				if (inputType.Value.Count > 0)
				{
					foreach (var subscribers in inputType.Value)
					{
						// Only the most recently subscribed action for a pressed button runs, so a
						// newer subscriber shadows older ones until it unsubscribes.
						if (subscribers.Value.Count > 0 && _inputCheck[inputType.Key](subscribers.Key))
						{
							subscribers.Value.Last()();
						}
					}
				}
			}
		}

		UpdateSubscribers();
	}

	private void UpdateSubscribers()
	{
		if (_pendingSubscribes.Count > 0)
		{
			foreach (var pendingSubs in _pendingSubscribes)
			{
				var inputType = (InputType) pendingSubs.Key;

				Dictionary<string, List<Action>> list;
				if (!_subscriptions.TryGetValue((int) inputType, out list))
				{
					_subscriptions[(int) inputType] = new Dictionary<string, List<Action>>();
					list = _subscriptions[(int) inputType];
				}

				foreach (var pending in pendingSubs.Value)
				{
					List<Action> actions;
					if (!list.TryGetValue(pending.name, out actions))
					{
						list[pending.name] = new List<Action>();
					}

					list[pending.name].Add(pending.action);
				}
			}
			_pendingSubscribes.Clear();
		}

		// All queued subscribes are applied before any unsubscribes, so an action subscribed and
		// unsubscribed within one batch ends up absent; List.Remove drops only the first equal
		// action.
		if (_pendingUnsubscribes.Count > 0)
		{
			foreach (var pendingSubs in _pendingUnsubscribes)
			{
				var inputType = (InputType) pendingSubs.Key;

				Dictionary<string, List<Action>> list;
				if (!_subscriptions.TryGetValue((int) inputType, out list))
				{
					// An unsubscribe for an input type with no subscriptions is logged and
					// dropped.
					Debug.Log("Couldn't get value: " + inputType);
					continue;
				}

				foreach (var pending in pendingSubs.Value)
				{
					List<Action> actions;
					if (list.TryGetValue(pending.name, out actions))
					{
						actions.Remove(pending.action);
					}
				}
			}
			_pendingUnsubscribes.Clear();
		}
	}

}
