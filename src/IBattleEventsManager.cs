/*
 * Declares four match outcome events, each raised by its Report method and delivered to
 * subscribers of the matching Observe stream.
 */
using System;
using UnityEngine;
using UniRx;

public interface IBattleEventsManager {
IObservable<Unit> ObserveAnyMatchEnded();
IObservable<Unit> ObserveAnyMatchWon();
IObservable<Unit> ObserveAnyMultiplayerMatchEnded();
IObservable<Unit> ObserveAnyMultiplayerMatchWon();
void ReportAnyMatchEnded();
void ReportAnyMatchWon();
void ReportAnyMultiplayerMatchEnded();
void ReportAnyMultiplayerMatchWon();
}
