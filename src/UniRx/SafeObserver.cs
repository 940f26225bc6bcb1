/*
 * Passes notifications to a wrapped observer until Clear drops it, and ignores them after that.
 * Disposable creates a single disposable on first use, and disposing it calls Clear. That lets a
 * subscription's disposal detach the observer without reaching the source. The non-generic
 * subclass adds a parameterless OnNextAndCompleted for Unit streams.
 */
using System;

namespace UniRx
{
	public class SafeObserver<T> : IObserver<T>
	{
		IObserver<T> _observer;
		IDisposable _disposable;

		public SafeObserver(IObserver<T> observer)
		{
			_observer = observer;
		}

		public void OnCompleted()
		{
			if (HasObserver)
			{
				_observer.OnCompleted();
			}
		}

		public void OnError(Exception error)
		{
			if (HasObserver)
			{
				_observer.OnError(error);
			}
		}

		public void OnNext(T value)
		{
			if (HasObserver)
			{
				_observer.OnNext(value);
			}
		}

		public bool HasObserver
		{
			get { return _observer.IsAlive(); }
		}

		public IDisposable Disposable
		{
			get
			{
				// Created once on first access, so every caller gets the same disposable.
				if (_disposable.IsNull()) _disposable = UniRx.Disposable.Create(Clear);
				return _disposable;
			}
		}

		public void OnNextAndCompleted(T value)
		{
			OnNext(value);
			// Sends OnCompleted only after OnNext; each call is skipped on its own if the observer
			// has been cleared.
			OnCompleted();
		}

		public void Clear()
		{
			_observer = null;
		}
	}

	public class SafeObserver : SafeObserver<Unit>
	{
		public SafeObserver(IObserver<Unit> unit)
			: base(unit)
		{
		}

		public void OnNextAndCompleted()
		{
			OnNextAndCompleted(Unit.Default);
		}
	}
}
