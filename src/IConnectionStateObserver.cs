/*
 * Tracks local and opponent connection state for a battle, with Start and Stop bounding the
 * observation, a stream for each of those two transitions, a forced loss and an application-focus
 * hook.
 */
using System;
using UniRx;

public interface IConnectionStateObserver
{
	bool IsOpponentDisconnected { get; }
	bool IsLocalDisconnected { get; }
	bool IsBattleFullyStarted { get; }

	void Start();
	void Stop();
	void ForceLoseAndQuit();

	IObservable<Unit> ObserveConnectionStarted();
	IObservable<Unit> ObserveConnectionStopped();

	void OnApplicationFocus(bool focus);
}
