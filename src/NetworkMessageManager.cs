/*
 * Routes network traffic between the injected Networking layer and handlers subscribed by message
 * name or integer code. Subscribe and Unsubscribe only queue closures in _pendingChanges. These
 * run in queued order at the start of handling the next received message or byte packet, so a
 * handler that subscribes during dispatch never changes the set being enumerated. Received
 * NetworkMessage objects reach handlers through DynamicInvoke with their argument array, and byte
 * packets by direct call. Publish sends outgoing data unless the match is in spectator mode.
 */
using System.Linq;
using UnityEngine;
using Zenject;
using System.Diagnostics;
using UniRx;

public class NetworkMessageManager : INetworkMessageManager, System.IDisposable
{
	/// <summary>
	/// Carries a message name and the arguments later passed to each handler by DynamicInvoke.
	/// </summary>
	[System.Serializable]
	public class NetworkMessage
	{
		public string message;
		public object[] args;

		public NetworkMessage(string message, object[] args)
		{
			this.message = message;
			this.args = args;
		}
	}

	[Inject]
	private INetworking Networking;
	[Inject]
	private INetworkTrafficLogger NetworkTrafficLogger;
	[Inject]
	private CurrentMatchParameters CurrentMatchParameters;

	private UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable();

	/// <summary>
	/// HashSets, so subscribing an equal delegate twice registers it once and one Unsubscribe
	/// removes it.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<System.Delegate>> _MessageSubscriptions
		= new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<System.Delegate>>();

	private readonly System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<System.Action<byte[]>>> _DataSubscriptions
		= new System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<System.Action<byte[]>>>();

	private readonly System.Collections.Generic.List<System.Action> _pendingChanges
		= new System.Collections.Generic.List<System.Action>();

	public void Subscribe(string message, System.Delegate handler)
	{
		_pendingChanges.Add(() =>
		{
			System.Collections.Generic.HashSet<System.Delegate> delegates;
			if (!_MessageSubscriptions.TryGetValue(message, out delegates))
			{
				delegates = new System.Collections.Generic.HashSet<System.Delegate>();
				_MessageSubscriptions.Add(message, delegates);
			}

			delegates.Add(handler);
		});
	}

	public void Subscribe(int opCode, System.Action<byte[]> handler)
	{
		_pendingChanges.Add(() =>
		{
			System.Collections.Generic.HashSet<System.Action<byte[]>> handlers;
			if (!_DataSubscriptions.TryGetValue(opCode, out handlers))
			{
				handlers = new System.Collections.Generic.HashSet<System.Action<byte[]>>();
				_DataSubscriptions.Add(opCode, handlers);
			}

			handlers.Add(handler);
		});
	}

	public void Unsubscribe(string message, System.Delegate handler)
	{
		_pendingChanges.Add(() =>
		{
			System.Collections.Generic.HashSet<System.Delegate> delegates;
			if (!_MessageSubscriptions.TryGetValue(message, out delegates))
			{
				// A failed unsubscribe is only logged, and only when the queued change runs, not
				// when Unsubscribe is called.
				UnityEngine.Debug.LogWarning("Unsubscribe Failed: " + message);
				return;
			}

			if (!delegates.Remove(handler))
			{
				UnityEngine.Debug.LogWarning("Unsubscribe Failed: " + message);
			}
		});
	}

	public void Unsubscribe(int opCode, System.Action<byte[]> handler)
	{
		_pendingChanges.Add(() =>
		{
			System.Collections.Generic.HashSet<System.Action<byte[]>> handlers;
			if (!_DataSubscriptions.TryGetValue(opCode, out handlers))
			{
				UnityEngine.Debug.LogWarning("Unsubscribe Failed: " + opCode);
				return;
			}
			if (!handlers.Remove(handler))
			{
				UnityEngine.Debug.LogWarning("Unsubscribe Failed: " + opCode);
			}
		});
	}

	public UniRx.IObservable<UniRx.Unit> Publish(string message, params object[] args)
	{
		// Spectators send nothing; the returned stream just emits one Unit and completes.
		if (CurrentMatchParameters.SpectatorMode)
		{
			return UniRx.Observable.ReturnUnit();
		}

		// Nothing is sent until the result is subscribed, and each subscription sends again.
		return UniRx.Observable.Create<UniRx.Unit>(observer =>
		{
			return Networking.SendData(new NetworkMessage(message, args))
				.DoOnCompleted(observer.OnCompleted)
				.Subscribe(observer.OnNext);
		});
	}

	public UniRx.IObservable<UniRx.Unit> Publish(int opCode, byte[] data)
	{
		if (CurrentMatchParameters.SpectatorMode)
		{
			return UniRx.Observable.ReturnUnit();
		}

		return UniRx.Observable.Create<UniRx.Unit>(observer =>
		{
			return Networking.SendBytes(opCode, data)
				.DoOnCompleted(observer.OnCompleted)
				.Subscribe(observer.OnNext);
		});
	}

	public void Dispose()
	{
		_disposables.Dispose();
	}

	[Inject]
	private void OnInject()
	{
		Networking.ObserveReceiveData()
			.Subscribe(HandleReceiveData)
			.AddTo(_disposables);

		Networking.ObserveReceiveBytes()
			.Subscribe(HandleReceiveBytes)
			.AddTo(_disposables);
	}

	private void HandleReceiveData(object data)
	{
		// Assumes every received data object is a NetworkMessage; any other type throws
		// InvalidCastException here.
		HandleNetworkMessage((NetworkMessage)data);
	}

	private void HandleReceiveBytes(System.Collections.Generic.KeyValuePair<int, byte[]> kvp)
	{
		// Queued changes are applied only here and in HandleNetworkMessage, so a subscription made
		// while no traffic arrives waits for the next incoming message or packet.
		UpdatePendingChanges();

		var opCode = kvp.Key;
		var data = kvp.Value;

		System.Collections.Generic.HashSet<System.Action<byte[]>> handlers;
		if (!_DataSubscriptions.TryGetValue(opCode, out handlers))
		{
			UnityEngine.Debug.LogWarning("Unhandled OpCode: " + opCode);
			return;
		}

		foreach (var callback in handlers)
		{
			callback(data);
		}
	}

	private void HandleNetworkMessage(NetworkMessage networkMessage)
	{
		UpdatePendingChanges();

		System.Collections.Generic.HashSet<System.Delegate> delegates;
		if (!_MessageSubscriptions.TryGetValue(networkMessage.message, out delegates))
		{
			UnityEngine.Debug.LogWarning("Unhandled message: " + networkMessage.message);
			return;
		}

		foreach (var callback in delegates)
		{
			try
			{
				// The argument array must match the handler's parameters in count and type, e.g. a
				// handler taking (int, string) needs two args.
				callback.DynamicInvoke(networkMessage.args);
			}
			catch (System.Reflection.TargetParameterCountException)
			{
				// Logs the handler signature beside the received argument types, then rethrows,
				// which stops the remaining handlers for this message.
				var method = callback.Method.Name + "(";
				var args = callback.Method.GetParameters().Select(p => string.Concat(p.ParameterType, " ", p.Name));
				method += string.Join(", ", args.ToArray());
				method += ") [";
				method += string.Join(", ", networkMessage.args.Select(p => p == null ? "null" : p.GetType().ToString()).ToArray());
				method += "]";

				UnityEngine.Debug.LogError(method);
				throw;
			}
		}
	}

	private void UpdatePendingChanges()
	{
		if (_pendingChanges.Count > 0)
		{
			foreach (var pending in _pendingChanges)
			{
				// Order matters: a subscribe followed by an unsubscribe of the same handler leaves
				// it removed.
				pending();
			}
		}
		_pendingChanges.Clear();
	}

	[Conditional("DEBUG_LOG")]
	private void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}
}
