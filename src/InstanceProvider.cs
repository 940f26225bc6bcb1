/*
 * Keeps one object per registration type T, and a later Register replaces the earlier one.
 * Register returns a disposable that removes the entry; it reaches the provider only through
 * weakThis and does nothing once IsAlive reports it gone.
 */
using System;
using System.Collections.Generic;

public class InstanceProvider : IInstanceProvider
{
	private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

	public IDisposable Register<T>(object instance) where T : class
	{
		var type = typeof (T);
		_instances[type] = instance;

		var weakThis = new WeakObject(this);
		// Removes by type only while this instance is still the one registered under T.
		return UniRx.Disposable.Create(() =>
		{
			if (!weakThis.IsAlive()) return;
			var provider = weakThis.GetTarget<InstanceProvider>();
			object current;
			if (provider._instances.TryGetValue(type, out current) && ReferenceEquals(current, instance))
				provider._instances.Remove(type);
		});
	}

	public T Get<T>() where T : class
	{
		var instance = _instances.TryGetValue(typeof(T));
		return (T)instance;
	}

	public bool Exists<T>() where T : class
	{
		// Exists and RunUsing both rely on IsAlive of whatever Get returns, and RunUsing skips the
		// action when that check fails.
		return this.Get<T>().IsAlive();
	}

	public void RunUsing<T>(Action<T> action) where T : class
	{
		var item = this.Get<T>();
		if (item.IsAlive())
		{
			Functional.SafeEvaluate(action, item);
		}
	}
}
