/*
 * An ILeagueManager whose calls all complete at once with fixed results. Readiness arrives
 * immediately, set-ready and joining report false, and the battle start time is zero. Opponent,
 * leaderboard and deck queries return empty or default objects, and the details query returns one
 * default reward entry. FindBattle and UpdateLeague do nothing, and the two spectator deck methods
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class LeaguesManagerMock : ILeagueManager
{
    #region implemented abstract members of ILeagueManager

    public event Action<LeaguesData> OnLeagueChanged;

    public IObservable<LeaguesData> ObserveLeagueChanged()
    {
        // The subscriber's handler is attached to OnLeagueChanged on subscribe and detached again
        // when the subscription is disposed.
        return Observable.FromEvent<LeaguesData>(
            e => OnLeagueChanged += e,
            e => OnLeagueChanged -= e);
    }

    public IReactiveProperty<LeaguesData> CurrentLeague { get; private set; }

    public IReactiveProperty<bool> IsParticipating { get; private set; }
    public IReactiveProperty<int> ParticipationPrice { get; private set; }
    public IObservable<Unit> WhenReady()
    {
        // Emits a single Unit immediately, so anything waiting on readiness proceeds without
        // delay.
        return Observable.ReturnUnit();
    }

    public IObservable<bool> SetReady()
    {
        return Observable.Just(false);
    }

    public IObservable<bool> StartParticipatingInLeague()
    {
        return Observable.Just(false);
    }

    public IObservable<float> GetBattleStartTime()
    {
        return Observable.Just(0.0f);
    }

    public IObservable<OpponentData> GetOpponentData()
    {
        return Observable.Just(new OpponentData());
    }

    /// <summary>
    /// The index bounds are ignored, and an empty list comes back for any range.
    /// </summary>
    public IObservable<List<LeaderboardData>> GetLeaderboard(int startIndex, int endIndex)
    {
        return Observable.Just(new List<LeaderboardData>());
    }

    public IObservable<LeagueDeckData> GetDeckData()
    {
        return Observable.Just(new LeagueDeckData());
    }

    /// <summary>
    /// The list holds one default-constructed entry rather than being empty, so callers that read
    /// the first element find one.
    /// </summary>
    public IObservable<List<ContestRewardDescription>> GetDetails()
    {
        return Observable.Just(new List<ContestRewardDescription>{
            new ContestRewardDescription()
        });
    }

    public void FindBattle()
    {
    }

    public void UpdateLeague()
    {
    }

    public IObservable<BattleDeck> UpdatePlayerDeckForSpectator()
    {
        throw new NotSupportedException();
    }

    public IObservable<BattleDeck> UpdateOpponentDeckForSpectator()
    {
        throw new NotSupportedException();
    }

    #endregion
}
