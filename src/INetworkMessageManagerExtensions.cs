/// <summary>
/// Adapts typed callbacks and Rx streams to an INetworkMessageManager. The manager's core subscribe
/// methods take either an untyped Delegate keyed by message name or an Action&lt;byte[]&gt; keyed
/// by an integer code. The Subscribe overloads pass each action through Lambda and register the
/// result as a Delegate. The ObserveMessage methods wrap Subscribe and Unsubscribe in FromEvent, so
/// each Rx subscriber registers its own handler and disposing the subscription unregisters it.
/// </summary>
public static class INetworkMessageManagerExtensions
{
	public static void Subscribe(this INetworkMessageManager @this, string message, System.Action action)
	{
		@this.Subscribe(message, (System.Delegate)action.Lambda());
	}

	public static void Subscribe<T1>(this INetworkMessageManager @this, string message, System.Action<T1> action)
	{
		@this.Subscribe(message, (System.Delegate)action.Lambda());
	}

	public static void Subscribe<T1, T2>(this INetworkMessageManager @this, string message, System.Action<T1, T2> action)
	{
		@this.Subscribe(message, (System.Delegate)action.Lambda());
	}

	public static void Subscribe<T1, T2, T3>(this INetworkMessageManager @this, string message, System.Action<T1, T2, T3> action)
	{
		@this.Subscribe(message, (System.Delegate)action.Lambda());
	}

	public static void Subscribe<T1, T2, T3, T4>(this INetworkMessageManager @this, string message, System.Action<T1, T2, T3, T4> action)
	{
		@this.Subscribe(message, (System.Delegate)action.Lambda());
	}

	public static void Subscribe<T1, T2, T3, T4, T5>(this INetworkMessageManager @this, string message, System.Action<T1, T2, T3, T4, T5> action)
	{
		@this.Subscribe(message, (System.Delegate)action.Lambda());
	}

	public static void Subscribe<T1, T2, T3, T4, T5, T6>(this INetworkMessageManager @this, string message, System.Action<T1, T2, T3, T4, T5, T6> action)
	{
		@this.Subscribe(message, (System.Delegate)action.Lambda());
	}

	/// <summary>
	/// Each value comes from a handler with one T parameter. NetworkMessageManager invokes handlers
	/// with the message's argument array, so through it the message must carry exactly one argument
	/// assignable to T.
	/// </summary>
	public static UniRx.IObservable<T> ObserveMessage<T>(this INetworkMessageManager @this, string message)
	{
		return UniRx.Observable.FromEvent<T>(
			e => @this.Subscribe(message, (System.Delegate)e),
			e => @this.Unsubscribe(message, (System.Delegate)e)
		);
	}

	public static UniRx.IObservable<byte[]> ObserveMessage(this INetworkMessageManager @this, int message)
	{
		return UniRx.Observable.FromEvent<byte[]>(
			e => @this.Subscribe(message, e),
			e => @this.Unsubscribe(message, e)
		);
	}
}
