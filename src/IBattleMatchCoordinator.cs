/*
 * Declares matchmaking. FindMatch takes parameters and streams the find status, and
 * CancelFindMatch stops the search. Further streams report match status, a found match, the match
 * end, and the start and completion of team assembly.
 */
using System;
using GameSparks.Api.Messages;
using UniRx;

public interface IBattleMatchCoordinator {
void UpdateCurrentMatchParameter(BattleMatchParameters battleMatchParameters);
IObservable<BattleFindStatus> FindMatch(BattleMatchParameters battleMatchParameters);
void CancelFindMatch();
IObservable<BattleMatchStatus> ObserveBattleMatchStatus ();
IObservable<MatchFoundMessage> ObserveMatchFound ();
IObservable<Unit> ObserveMatchEnded ();
IObservable<Unit> ObserveAssembleTeamCompleted ();
IObservable<Unit> ObserveAssembleTeamStart ();
void AssembleTeamStartFire();
void SendAssembleTeamReadySignal();
void TerminateFindObserver();
}
