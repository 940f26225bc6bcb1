/*
 * Subscribes actions for updates. When pairs a condition with a done action, and CancelWhen
 * removes that pair by its done action.
 */
using System;


public interface IUpdateManager
{
	void Subscribe(Action action);

	void Unsubscribe(Action action);

	void When(Func<bool> condition, Action done);

	void CancelWhen(Action done);
}
