/*
 * Declares log fetching, match sync and a timer update, with streams for log events and batch
 * bytes.
 */
using UniRx;
using System;

public interface IBattleLogManager {
IObservable<Unit> ObserveGetLog ();
IObservable<Unit> ObserveLogAppliyed ();
IObservable <byte[]> ObserveBatchReceived ();
void GetLog ();
void MatchSync (string syncParameter);
void UpdateTimerAfterReadingLogs();
}
