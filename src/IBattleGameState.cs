/*
 * Declares battle-wide state: the local and opponent teams, each team's deck, hero and faction,
 * the match end status, and observable streams for scene, battle and match milestones.
 */
using UniRx;
using System;
using UnityEngine;
using GameSparks.Api.Messages;

public interface IBattleGameState {
/// <summary>
/// Null means that no position is held.
/// </summary>
Vector3? MostRecentlyDestroyedGatePosition {get;set;}

bool IsOngoingDraw { get; }
bool MatchWillEnd {get;set;}
bool MatchEnded { get; }
HeroEnergyMeter GetHeroEnergyMeter();
void ForceCameraToFollow(ITransform tf);
Team LocalTeam { get; }
Team OpponentTeam { get; }
BattleDeck BattleDeckForTeam(Team team);
string HeroIdForTeam(Team team);
string FactionForTeam(Team team);
IObservable<Unit> ObserveMatchEnded ();
IObservable<Unit> ObserveMatchWon ();
IObservable<Unit> ObserveMatchDrewOrLost ();
/// <summary>
/// results may be left out, in which case null is passed.
/// </summary>
void EndMatch(BattleResultsMenuParams results = null);
IObservable<Unit> ObserveSceneLoaded ();
IObservable<Unit> ObserveHeroesExchanged ();
IObservable<Unit> ObserveBattleLoaded ();
IObservable<Unit> ObserveOpponentDisconnected ();
BattleType BattleType { get; set; }
void ExitToMainMenuFromSpectator ();
}
