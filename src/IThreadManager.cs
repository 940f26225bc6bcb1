/*
 * Runs actions on a background or foreground thread. The WeakObject overloads also take an owner
 * and a parameter, and the action they run takes two objects.
 */
using System;


public interface IThreadManager
{
	void ExecuteInBackground(Action action);

	void ExecuteInForeground(Action action);

	void ExecuteInBackground(WeakObject owner, Action<object, object> action, object param);

	void ExecuteInForeground(WeakObject owner, Action<object, object> action, object param);
}
