/*
 * Declares readiness signals, finding or cancelling a match, setting the battle type, and stopping
 * the session.
 */
using UniRx;
using System;

public interface IBattleMatchFinder {
IObservable<Unit> WhenReady();
IObservable<Unit> WhenReadyToFindMatch();
IObservable<BattleFindData> FindMatch();
void CancelMatch();

void InitBattleType (BattleType battleType);

void StopRTSession();

void NullMatchAction();
}
