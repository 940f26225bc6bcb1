/*
 * Keeps the player's pending match in step with the server through GameSparksManager requests.
 * Readiness means the server-side pending match has been cleared. GetPendingMatch parses the
 * server result, optionally overrides the user id, and publishes the result through
 * CurrentPendingMatch. SavePendingMatch sends the match id held from
 * InitializeFoundedPendingMatch, so that call, or ClearFoundedPendingMatch, decides which id is
 * saved.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using Zenject;
using Disposable = UniRx.Disposable;

public class PendingMatchManager : IPendingMatchManager, IDisposable
{
    #region Variables
    /// <summary>
    /// Set with a forced notification on every successful fetch, so subscribers see each fetch even
    /// when the value is unchanged.
    /// </summary>
    private readonly ReactiveProperty<PendingMatchData> _currentPendingMatch = new ReactiveProperty<PendingMatchData>();
    /// <summary>
    /// Sent as matchId by SavePendingMatch, and empty until initialised or after being cleared.
    /// </summary>
    private string _foundedPendingMatchId = string.Empty;

    private CompositeDisposable _disposables = new CompositeDisposable();
    #endregion

    #region Dependencies

    [Inject] IGameSparksManager GameSparksManager;
    [Inject] SmartConsole SmartConsole;

    #endregion

    #region IPendingMatchManager implementation

    public IReactiveProperty<PendingMatchData> CurrentPendingMatch
    {
        get { return _currentPendingMatch; }
    }

    public IObservable<Unit> WhenReady()
    {
        // Readiness is tied to the server's clear request completing.
        return ClearPendingMatch();
    }

    public IObservable<PendingMatchData> GetPendingMatch(string userId, string spectatorLocalIdOverride = null)
    {
        var whenPendingMatch = GameSparksManager
            .SendRequest("PendingMatchManager", "GetPendingMatch", "userId", userId)
            .Select(response =>
                    {
                        var jsonObject = JObject.Parse(response);
                        JToken jData;
                        // A reply without a result field throws inside Select, which surfaces as
                        // an error on the returned observable.
                        if (!jsonObject.TryGetValue("result", out jData))
                        {
                            throw new Exception("PendingMatchManager : field result is not parsed");
                        }
                        var data = jData.ToObject<PendingMatchData>();
                        // A non-empty override replaces UserId before the data is published and
                        // returned.
                        if (!string.IsNullOrEmpty(spectatorLocalIdOverride))
                        {
                            data.UserId = spectatorLocalIdOverride;
                        }

                        _currentPendingMatch.SetValueAndForceNotify(data);
                        return data;
                    });

        return whenPendingMatch;
    }

    public IObservable<Unit> SavePendingMatch(string opponentId, BattleType battleType)
    {
        var whenPendingMatchSaved = GameSparksManager
            .SendRequest("PendingMatchManager", "SavePendingMatch", "matchId", _foundedPendingMatchId, "opponentId", opponentId, "battleType", (int)battleType)
            .Select(response => { return Unit.Default; });

        return whenPendingMatchSaved;
    }

    public void InitializeFoundedPendingMatch(string pendingMatchId)
    {
        _foundedPendingMatchId = pendingMatchId;
    }

    public void ClearFoundedPendingMatch()
    {
        _foundedPendingMatchId = string.Empty;
    }

    public void Dispose()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
    }

    #endregion

    private IObservable<Unit> ClearPendingMatch()
    {
        var clearPendingMatchSuccess = GameSparksManager
            .SendRequest("PendingMatchManager", "ClearPendingMatch")
            .Select(response => { return Unit.Default; });

        return clearPendingMatchSuccess;
    }

    [Inject]
    private void OnInject()
    {
    }
}
