/*
 * Schedules actions at a time or after a delay, and cancels them by their Action.
 */
using System;


public interface ITimerManager
{
    void Cancel(Action action);

    void InvokeAt(float time, Action action);

	void InvokeAfterDelay(float delay, Action action);
}
