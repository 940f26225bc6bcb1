/*
 * Holds the current league, participation state and price as reactive properties. League steps
 * come as streams: readiness, joining, battle time, opponent, leaderboard, rewards, decks and
 * spectator decks.
 */
using System;
using System.Collections.Generic;
using UniRx;

public interface ILeagueManager {
    IObservable<LeaguesData> ObserveLeagueChanged();

    IReactiveProperty<LeaguesData> CurrentLeague { get;}
    IReactiveProperty<bool> IsParticipating { get;}
    IReactiveProperty<int> ParticipationPrice { get; }

    IObservable<Unit> WhenReady();

    IObservable<bool> SetReady();

    IObservable<bool> StartParticipatingInLeague();

    IObservable<float> GetBattleStartTime();

    IObservable<OpponentData> GetOpponentData();

    IObservable<List<LeaderboardData>> GetLeaderboard(int startIndex, int endIndex);

    IObservable<List<ContestRewardDescription>> GetDetails();

    IObservable<LeagueDeckData> GetDeckData();

    /// <summary>
    /// FindBattle and UpdateLeague return nothing, so their results must be observed through the
    /// streams and properties.
    /// </summary>
    void FindBattle();

    void UpdateLeague();

    IObservable<BattleDeck> UpdatePlayerDeckForSpectator();
    IObservable<BattleDeck> UpdateOpponentDeckForSpectator();
}
