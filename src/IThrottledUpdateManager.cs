/*
 * Subscribes actions to run at a given frame rate and unsubscribes them; Unsubscribe also takes an
 * fps.
 */
using System;


public interface IThrottledUpdateManager
{
	void Subscribe(float fps, Action action);

	void Unsubscribe(float fps, Action action);
}
