using System;

namespace UniRx
{
	/// <summary>
	/// Shorthands for deferred work in sequences: Just runs its action when subscribed and then completes,
	/// or gives one value; Lazy builds its source when subscribed.
	/// </summary>
	public static partial class Observable
	{
		public static IObservable<T> Just<T>(T value)
		{
			return Return(value);
		}

		public static IObservable<Unit> Just(Action action)
		{
			return Defer(() => { action(); return ReturnUnit(); });
		}

		public static IObservable<Unit> Just<T1>(Action<T1> action, T1 arg1)
		{
			return Just(() => action(arg1));
		}

		public static IObservable<Unit> Just<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			return Just(() => action(arg1, arg2));
		}

		public static IObservable<Unit> Just<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			return Just(() => action(arg1, arg2, arg3));
		}

		public static IObservable<T> Lazy<T>(Func<IObservable<T>> observableFactory)
		{
			return Defer(observableFactory);
		}
	}
}
