/*
 * Keeps the client's view of the current league up to date and runs the league flow: joining for a
 * gem fee, fetching leaderboards, reward details and decks, and starting a league battle. Each
 * server call goes through GameSparksManager as a request that returns a JSON string. The code
 * parses that string for one named field and converts it into a typed object. Parsed results are
 * stored in reactive properties or pushed into BattleMatchParticipants, and the subscriptions are
 * held in one CompositeDisposable that Dispose releases. The OnInject method starts the first
 * league refresh and hooks team-assembly events and debug console commands, so the class only
 * begins working after Zenject has injected its fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class LeaguesManager :
    ILeagueManager, IDisposable
{
    /// <summary>
    /// Localization keys for the two info popups shown when joining is refused on the client.
    /// </summary>
    private const string kInfo_NotEnoughGems_Title = "info_not_enough_gems_title";
    private const string kInfo_NotEnoughGems_Message = "info_not_enough_gems_message";
    private const string kInfo_LowLevel_Title = "info_low_level_title";
    private const string kInfo_LowLevel_Message = "info_low_level_message";
	/// <summary>
	/// Unscaled time at which the current league battle is expected to begin, set when team
	/// assembly starts and read by GetBattleStartTime.
	/// </summary>
	private float _battleStartTime;

    #region Injected

    [Inject] private IBattleMatchParticipants BattleMatchParticipants;
    [Inject] private IBattleMatchCoordinator BattleMatchCoordinator;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IPlayerLevelManager PlayerLevelManager;
    [Inject] private IGameSparksManager GameSparksManager;
    [Inject] private IInstanceProvider InstanceProvider;
    [Inject] private ICurrencyManager CurrencyManager;
    [Inject] private IAuthentication Authentication;
    [Inject] private IUpdateManager UpdateManager;
    [Inject] private ITimerManager TimerManager;
    [Inject] private SmartConsole SmartConsole;
    /// <summary>
    /// Popups go on this separate stack, while menus such as the battle intro go on MenuStack
    /// below.
    /// </summary>
    [Inject(Id = "PopupStack")] private IMenuStack PopupStack;
    [Inject] private IMenuStack MenuStack;
    [Inject] private IPendingMatchManager PendingMatchManager;

    #endregion

    #region Events

    public event Action<LeaguesData> OnLeagueChanged;
	
	/// <summary>
	/// Each subscription attaches its own handler to OnLeagueChanged and detaches it when disposed,
	/// so late subscribers only see league changes raised after they subscribe.
	/// </summary>
	public IObservable<LeaguesData> ObserveLeagueChanged() => Observable.FromEvent<LeaguesData>(
			e => OnLeagueChanged += e, 
			e => OnLeagueChanged -= e);

    #endregion

    #region Data

    /// <summary>
    /// Latest league data from the server. It is replaced by OnLeagueUpdated and edited in place by
    /// OnParticipationChanged, with a forced notification in both cases so observers fire even when
    /// the reference is unchanged.
    /// </summary>
    private readonly ReactiveProperty<LeaguesData> _currentLeague =
        new ReactiveProperty<LeaguesData>();

    public IReactiveProperty<LeaguesData> CurrentLeague
    {
        get { return _currentLeague; }
    }

    /// <summary>
    /// Mirrors LeaguesData.IsParticipating as its own property so UI can bind to the flag alone.
    /// </summary>
    private readonly ReactiveProperty<bool> _isParticipating =
        new ReactiveProperty<bool>();

    public IReactiveProperty<bool> IsParticipating
    {
        get { return _isParticipating; }
    }

    private readonly ReactiveProperty<int> _participationPrice =
        new ReactiveProperty<int>();

    public IReactiveProperty<int> ParticipationPrice
    {
        get { return _participationPrice; }
    }

    #endregion

    /// <summary>
    /// Holds every long-lived subscription made by this class so that Dispose can end them
    /// together.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();

    public IObservable<Unit> WhenReady()
    {
        return GameSparksManager.WhenReady();
    }

    public IObservable<bool> SetReady()
    {
        // The ready signal is sent on each subscription, not when SetReady is called, and true is
        // emitted right after it is sent.
        return Observable.Create<bool>(observer =>
           {
               var safeObserver = new SafeObserver<bool>(observer);
               BattleMatchCoordinator.SendAssembleTeamReadySignal();
               safeObserver.OnNext(true);
               return safeObserver.Disposable;
           });
    }

    /// <summary>
    /// Checks run in a fixed order: already participating, then player level, then the gem debit.
    /// Only after all three pass is the server asked, so the gems are already taken when the
    /// request goes out. Every early exit returns an empty observable, and callers see completion
    /// without any true or false value. This method expects CurrentLeague to already hold data
    /// loaded by UpdateLeague.
    /// </summary>
    public IObservable<bool> StartParticipatingInLeague()
    {
        if (_currentLeague.Value.IsParticipating)
        {
            return Observable.Empty<bool>();
        }

        int minLevel = _currentLeague.Value.MinParticipationLevel;

        // The player is blocked when strictly below the minimum. The popup text is formatted with
        // minLevel + 1, so a minimum of 5 blocks level 4 and shows 6.
        if (PlayerLevelManager.Level.Value < minLevel)
        {
            var infoController = new InfoController.InfoParams
                {
                    Title = LocalizationManager.Localize(kInfo_LowLevel_Title),
                    Message = string.Format(LocalizationManager.Localize(kInfo_LowLevel_Message), (minLevel + 1).ToString())
                };

            PopupStack.PushMenu("Popups/InfoPopup", infoController, false);
            return Observable.Empty<bool>();
        }

        int participationPrice = _currentLeague.Value.ParticipationPrice;
        // The debit is attempted and its success tested in one call. On failure nothing was taken,
        // so the code shows the popup and sends the player to the hard-currency store instead of
        // contacting the server.
        if (!CurrencyManager.DebitHardCurrency(participationPrice))
        {
            var infoController = new InfoController.InfoParams
                {
                    Title = LocalizationManager.Localize(kInfo_NotEnoughGems_Title),
                    Message = LocalizationManager.Localize(kInfo_NotEnoughGems_Message)
                };

            PopupStack.PushMenu("Popups/InfoPopup", infoController, false);
            InstanceProvider.RunUsing<IFrontEndGameState>((frontEndGameState) =>
                {
                    frontEndGameState.GoToHardCurrencyStore();
                });
            return Observable.Empty<bool>();
        }
        const string gameSparksRequest = "StartParticipatingInLeague";

        // The server answers with a JSON object whose "result" field is a boolean. If the field is
        // missing, subscribers get an error.
        var result =
            GameSparksManager.SendRequest("LeaguesManager", gameSparksRequest)
                .Select(
                    response =>
                    {
                        JToken foundValue;
                        if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                            throw new Exception("LeaguesManager : field result is not parsed");

                        var value = foundValue.ToObject<Boolean>();
                        return value;
                    });

        // Participation is applied locally from the server's boolean result. The same observable
        // is returned to the caller. A refusal gives the debited gems back.
        result
            .Do(isParticipating => { if (!isParticipating) CurrencyManager.CreditHardCurrency(participationPrice, CreditReason.LeagueEntryFee); })
            .Subscribe(OnParticipationChanged)
            .AddTo(_disposables);

        return result;
    }
    public IObservable<float> GetBattleStartTime()
    {
        // The value is read when the 0.1 second timer fires, not at subscription, so an assembly
        // start that lands during that delay is still picked up.
        return Observable.Create<float>(
            observer =>
            {
                SafeObserver<float> safeObserver = new SafeObserver<float>(observer);
				TimerManager.InvokeAfterDelay(0.1f, () => safeObserver.OnNext(_battleStartTime));
				return safeObserver.Disposable;
            });
    }

    public IObservable<OpponentData> GetOpponentData()
    {
        return
           Observable.Create<OpponentData>(
               observer =>
               {
                   // Every participant other than the signed-in user overwrites Name, so with more
                   // than one the last one wins. If there is no other participant, Name keeps its
                   // default.
                   SafeObserver<OpponentData> safeObserver = new SafeObserver<OpponentData>(observer);
                   OpponentData data = new OpponentData();
                   foreach (string player in BattleMatchParticipants.Participants)
                   {
                       if (!player.Equals(Authentication.UserId))
                       {
                           data.Name = (BattleMatchParticipants.GetDisplayNameForPlayerId(player));
                       }
                   }
                   safeObserver.OnNext(data);
                   return safeObserver.Disposable;
               });

    }

    /// <summary>
    /// The start and end indexes are passed straight through to the server, which returns the
    /// entries under "leaderboard" rather than "result".
    /// </summary>
    public IObservable<List<LeaderboardData>> GetLeaderboard(int startIndex, int endIndex)
    {
        const string gameSparksRequest = "GetLeagueLeaderboard";

        return
            GameSparksManager.SendRequest
                ("LeaguesManager", gameSparksRequest, "startIndex", startIndex, "endIndex", endIndex)
                .Select(response =>
                {
                    JToken foundValue;
                    if (!JObject.Parse(response).TryGetValue("leaderboard", out foundValue))
                        throw new Exception("LeaguesManager : field leaderboard is not parsed");
                    var leaderboard = foundValue.ToObject<List<LeaderboardData>>();
                    return leaderboard;
                });

    }

    /// <summary>
    /// Reward descriptions come back as a list in the "result" field. Nothing is cached here; each
    /// subscription is handed to the caller.
    /// </summary>
    public IObservable<List<ContestRewardDescription>> GetDetails()
    {
        const string gameSparksRequest = "GetDetailsData";
        return
            GameSparksManager.SendRequest
                ("LeaguesManager", gameSparksRequest)
                .Select(response =>
                {
                    JToken foundValue;
                    if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                        throw new Exception("LeaguesManager : field result is not parsed");
                    var data = foundValue.ToObject<List<ContestRewardDescription>>();
                    return data;
                });
    }

    public IObservable<LeagueDeckData> GetDeckData()
    {
        const string gameSparksRequest = "GetLeagueDeckData";
        return
            GameSparksManager.SendRequest
                ("LeaguesManager", gameSparksRequest)
                .Select(response =>
                {
                    JToken foundValue;
                    if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                        throw new Exception("LeaguesManager : field result is not parsed");
                    var data = foundValue.ToObject<LeagueDeckData>();
                    return data;
                });
    }

    /// <summary>
    /// Only IsPlayerInLeague is set here. StartFoundedLeagueMatch stays unset, unlike StartBattle,
    /// so the intro menu opens in its searching mode rather than starting a found match.
    /// </summary>
    public void FindBattle()
    {
        var battleMatchParameters = new BattleMatchParameters();
        battleMatchParameters.IsPlayerInLeague = true;

        var parameters = new BattleIntroController.Parameters
        {
            BattleMatchParameters = battleMatchParameters
        };

        MenuStack.PushMenu("Menus/BattleIntroMenu", parameters, false);
    }

    /// <summary>
    /// Fetches league data and routes it two ways: into the reactive properties through
    /// OnLeagueUpdated, and out through the OnLeagueChanged event. OnLeagueUpdated schedules the
    /// next call to this method when the league period ends, so a single call keeps the data
    /// refreshing.
    /// </summary>
    public void UpdateLeague()
    {
        const string gameSparksRequest = "GetLeagueData";

        var result =
           GameSparksManager.SendRequest("LeaguesManager", gameSparksRequest)
               .Select(
                   response =>
                   {
                       JToken foundValue;
                       if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                           throw new Exception("LeaguesManager : field result is not parsed");

                       var value = foundValue.ToObject<LeaguesData>();
                       return value;
                   });

        result
            .Subscribe(OnLeagueUpdated)
            .AddTo(_disposables);

        // This subscription is not added to _disposables, so Dispose does not end it.
        result.Subscribe(response => Functional.SafeEvaluate(OnLeagueChanged, response));
    }

    /// <summary>
    /// Spectator variant that fetches the deck of the pending match's user. It stores the deck
    /// under that id and also returns the observable to the caller.
    /// </summary>
    public IObservable<BattleDeck> UpdatePlayerDeckForSpectator()
    {
        // The id is captured now, but OnBattleDeckPlayerUpdateForSpectator reads
        // CurrentPendingMatch again when the deck arrives.
        string playerId = PendingMatchManager.CurrentPendingMatch.Value.UserId;

        const string gameSparksRequest = "GetBattleDeckForPlayer";

        var result =
            GameSparksManager.SendRequest(
                "LeaguesDecksManager",
                gameSparksRequest,
                "participantId",
                playerId)
                .Select(
                    response =>
                    {
                        JToken foundValue;
                        if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                            throw new Exception("LeaguesManager : field result is not parsed");

                        var value = foundValue.ToObject<BattleDeck>();
                        return value;
                    });

        result
            .Subscribe(OnBattleDeckPlayerUpdateForSpectator)
            .AddTo(_disposables);

        return result;
    }

    /// <summary>
    /// Same as UpdatePlayerDeckForSpectator but for the pending match's OpponentId.
    /// </summary>
    public IObservable<BattleDeck> UpdateOpponentDeckForSpectator()
    {
        string playerId = PendingMatchManager.CurrentPendingMatch.Value.OpponentId;

        const string gameSparksRequest = "GetBattleDeckForPlayer";

        var result =
            GameSparksManager.SendRequest(
                "LeaguesDecksManager",
                gameSparksRequest,
                "participantId",
                playerId)
                .Select(
                    response =>
                    {
                        JToken foundValue;
                        if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                            throw new Exception("LeaguesManager : field result is not parsed");

                        var value = foundValue.ToObject<BattleDeck>();
                        return value;
                    });

        result
            .Subscribe(OnBattleDeckOpponentUpdateForSpectator)
            .AddTo(_disposables);

        return result;
    }

    /// <summary>
    /// Applies the server's participation answer to the cached league. If no league is cached yet,
    /// or the flag already matches, it does nothing, which avoids extra notifications.
    /// </summary>
    private void OnParticipationChanged(bool isParticipating)
    {
        if (!_currentLeague.HasValue)
        {
            return;
        }

        LeaguesData leaguesData = _currentLeague.Value;

        if (isParticipating == leaguesData.IsParticipating)
        {
            return;
        }

        // The cached LeaguesData object is edited in place. A normal Value set would see the same
        // reference, so the forced notify is needed for CurrentLeague observers to fire.
        leaguesData.IsParticipating = isParticipating;
        _isParticipating.Value = isParticipating;
        _currentLeague.SetValueAndForceNotify(leaguesData);
    }

    /// <summary>
    /// A null payload is ignored, so the previous league stays in place.
    /// </summary>
    private void OnLeagueUpdated(LeaguesData data)
    {
        if (data == null)
        {
            return;
        }

        // All three properties are force-notified so bound UI refreshes even when a value has not
        // changed between refreshes.
        _currentLeague.SetValueAndForceNotify(data);
        _isParticipating.SetValueAndForceNotify(data.IsParticipating);
        _participationPrice.SetValueAndForceNotify(data.ParticipationPrice);

        // Schedules a refresh when the league period ends. Each refresh adds another timer
        // subscription to _disposables, and each of those fires once after its delay.
        TimerManager.ObserveAfter(data.TillEnd())
            .Subscribe(NotUsed => UpdateLeague())
            .AddTo(_disposables);
    }

    /// <summary>
    /// Runs when the coordinator signals that team assembly has started. It swaps the current menu
    /// for the deck panel and sets the battle start 60 seconds ahead of the unscaled fixed time: at
    /// 120.5 seconds the start becomes 180.5.
    /// </summary>
    private void OnAssebmleTeamStart()
    {
        MenuStack.ReplaceMenu("Popups/LeaguesDeckPanel", null);
		_battleStartTime = Time.fixedUnscaledTime + 60f;
    }

    private void OnBattleDeckPlayerUpdate(BattleDeck battleDeck)
    {
        BattleMatchParticipants.UpdateBattleDeckForPlayer(Authentication.UserId, battleDeck);
    }

    /// <summary>
    /// Stores the deck under the first participant id that is not the signed-in user. If no such id
    /// exists, the deck is stored under the empty string.
    /// </summary>
    private void OnBattleDeckOpponentUpdate(BattleDeck battleDeck)
    {
        var id = string.Empty;

        foreach (var participantID in BattleMatchParticipants.Participants)
        {
            if (!participantID.Equals(Authentication.UserId))
            {
                id = participantID;
                break;
            }
        }

        BattleMatchParticipants.UpdateBattleDeckForPlayer(id, battleDeck);
    }

    /// <summary>
    /// Reads the pending match again when the deck arrives, so the deck goes to whoever is the
    /// pending user at that moment.
    /// </summary>
    private void OnBattleDeckPlayerUpdateForSpectator(BattleDeck battleDeck)
    {
        BattleMatchParticipants.UpdateBattleDeckForPlayer(
            PendingMatchManager.CurrentPendingMatch.Value.UserId,
            battleDeck);
    }

    private void OnBattleDeckOpponentUpdateForSpectator(BattleDeck battleDeck)
    {
        BattleMatchParticipants.UpdateBattleDeckForPlayer(
           PendingMatchManager.CurrentPendingMatch.Value.OpponentId,
           battleDeck);
    }

    /// <summary>
    /// Requests the signed-in player's battle deck and stores it through OnBattleDeckPlayerUpdate.
    /// OnAssebmleTeamCompleted also waits on the returned observable.
    /// </summary>
    private IObservable<BattleDeck> UpdatePlayerDeck()
    {
        string playerId = Authentication.UserId;

        const string gameSparksRequest = "GetBattleDeckForPlayer";

        var result =
        GameSparksManager.SendRequest(
            "LeaguesDecksManager",
            gameSparksRequest,
            "participantId",
            playerId)
                .Select(
                    response =>
                    {
                        JToken foundValue;
                        if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                            throw new Exception("LeaguesManager : field result is not parsed");

                        var value = foundValue.ToObject<BattleDeck>();
                        return value;
                    });

        result
            .Subscribe(OnBattleDeckPlayerUpdate)
            .AddTo(_disposables);

        return result;
    }

    /// <summary>
    /// The opponent is chosen as the first participant that is not the signed-in user, the same
    /// rule OnBattleDeckOpponentUpdate uses when it stores the result.
    /// </summary>
    private IObservable<BattleDeck> UpdateOpponentDeck()
    {
        string playerId = "";

        foreach (var participantID in BattleMatchParticipants.Participants)
        {
            if (!participantID.Equals(Authentication.UserId))
            {
                playerId = participantID;
                break;
            }
        }

        const string gameSparksRequest = "GetBattleDeckForPlayer";

        var result =
            GameSparksManager.SendRequest(
                "LeaguesDecksManager",
                gameSparksRequest,
                "participantId",
                playerId)
                .Select(
                    response =>
                    {
                        JToken foundValue;
                        if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                            throw new Exception("LeaguesManager : field result is not parsed");

                        var value = foundValue.ToObject<BattleDeck>();
                        return value;
                    });
        
        result
            .Subscribe(OnBattleDeckOpponentUpdate)
            .AddTo(_disposables); 
        
        return result;
    }

    /// <summary>
    /// Runs when team assembly completes. WhenAll waits until both deck requests have finished, so
    /// the battle never starts with only one deck stored. If either request errors, the battle is
    /// not started.
    /// </summary>
    private void OnAssebmleTeamCompleted()
    {
        Observable.WhenAll(UpdatePlayerDeck(), UpdateOpponentDeck())
            .Subscribe(decks =>
            {
                // Pops the top menu, normally the deck panel pushed at assembly start, but only
                // when the stack is not empty.
                if (MenuStack.Count > 0)
                {
                    MenuStack.PopMenu(false);
                }
                // The battle intro is pushed only after the pop animation ends, because replacing
                // a menu while the stack is still popping would clash with the pop.
                UpdateManager.When(() => MenuStack.Popping == false, StartBattle);
            });
    }

    /// <summary>
    /// Opens the battle intro flagged as a league match that is already found, and replaces the
    /// current menu instead of pushing onto it.
    /// </summary>
    private void StartBattle()
    {
        var battleMatchParameters = new BattleMatchParameters();
        battleMatchParameters.IsPlayerInLeague = true;
        battleMatchParameters.StartFoundedLeagueMatch = true;

        var parameters = new BattleIntroController.Parameters
        {
            BattleMatchParameters = battleMatchParameters
        };

        MenuStack.ReplaceMenu("Menus/BattleIntroMenu", parameters);
    }

#region Dispose

    /// <summary>
    /// Ends every subscription added with AddTo. Anything added to the disposed composite
    /// afterwards is disposed right away, as Rx's CompositeDisposable does.
    /// </summary>
    public void Dispose()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
    }

#endregion

#region SmartConsole

    /// <summary>
    /// Zenject calls this after the injected fields are set, which is why the subscriptions are
    /// made here and not in a constructor. The first league refresh waits until GameSparks is
    /// ready.
    /// </summary>
    [Inject]
    private void OnInject()
    {
        GameSparksManager.WhenReady()
            .Subscribe(UNUSED=>UpdateLeague())
            .AddTo(_disposables);

        BattleMatchCoordinator.ObserveAssembleTeamStart()
            .Subscribe(_ => OnAssebmleTeamStart())
            .AddTo(_disposables);

        BattleMatchCoordinator.ObserveAssembleTeamCompleted()
            .Subscribe(_ => OnAssebmleTeamCompleted())
            .AddTo(_disposables);

        SmartConsole.ObserveCommand("leagues.startcheat")
            .Subscribe(_ => CheatBeginParticipating())
            .AddTo(_disposables);

        SmartConsole.ObserveCommand("leagues.isinleaguecheat")
            .Subscribe(_ => CheatIsInLeague())
            .AddTo(_disposables);

        SmartConsole.ObserveCommand("leagues.leaderboardcheat")
            .Subscribe(_ => CheatGetLeaderboardLeague())
            .AddTo(_disposables);

        SmartConsole.ObserveCommand("leagues.wincheat")
            .Subscribe(_ => CheatWinMatchLeague())
            .AddTo(_disposables);

        SmartConsole.ObserveCommand("leagues.losecheat")
            .Subscribe(_ => CheatLoseMatchLeague())
            .AddTo(_disposables);

        SmartConsole.ObserveCommand("leagues.getleaguedatacheat")
            .Subscribe(_ => CheatGetLeagueData())
            .AddTo(_disposables);

        SmartConsole.ObserveCommand("leagues.clearcheat")
            .Subscribe(_ => CheatLeaveLeague())
            .AddTo(_disposables);

        SmartConsole.ObserveCommand("leagues.detailscheat")
            .Subscribe(_ => CheatGetLeagueDetails())
            .AddTo(_disposables);

        // This command's handler receives the command text, because it needs the startNow
        // argument.
        SmartConsole.ObserveCommand("leagues.stopleaguecheat")
            .Subscribe(CheatStopParticipatingInLeague)
            .AddTo(_disposables);
        }

    /// <summary>
    /// Deserialization target for the "result" field returned by CheatCalculateScore. ToString
    /// gives a one-line form for the log.
    /// </summary>
    public class CheatLeagueScore
    {
        public int LoseCountPerEntry;
        public int ScorePerEntry;
        public int Score;

        public override string ToString()
        {
            var result = string.Format("LoseCountPerEntry: {0}, ScorePerEntry: {1}, Score: {2}",
                LoseCountPerEntry,
                ScorePerEntry,
                Score);
            return result;
        }
    }

    /// <summary>
    /// Debug version of joining. It sends the same request as StartParticipatingInLeague but skips
    /// the level and gem checks, leaves local state unchanged, and only logs the boolean.
    /// </summary>
    private void CheatBeginParticipating()
    {
        const string gameSparksRequest = "StartParticipatingInLeague";

        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest)
        .Subscribe(
           response =>
           {
               JToken foundValue;
               if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                   return;

               var value = foundValue.ToObject<Boolean>();
               Debug.Log("StartParticipatingInLeague :: " + value);
           });
    }
    
    /// <summary>
    /// Logs league data without passing it to OnLeagueUpdated, so the reactive properties are left
    /// unchanged.
    /// </summary>
    private void CheatGetLeagueData()
    {
        const string gameSparksRequest = "GetLeagueData";

        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest)
        .Subscribe(
           response =>
           {
               JToken foundValue;
               if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                   return;

               var value = foundValue.ToObject<LeaguesData>();
               Debug.Log("GetLeagueData :: " + value);
           });
    }

    private void CheatGetLeagueDetails()
    {
        const string gameSparksRequest = "GetDetailsData";

        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest)
        .Subscribe(
           response =>
           {
               JToken foundValue;
               if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                   return;

               var value = foundValue.ToObject<List<ContestRewardDescription>>();
               Debug.Log("GetDetailsData :: " + value);
           });
    }

    /// <summary>
    /// This request answers with an "isInLeague" field instead of "result". A response without that
    /// field is skipped quietly.
    /// </summary>
    private void CheatIsInLeague()
    {
        const string gameSparksRequest = "IsPlayerInLeague";

        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest)
        .Subscribe(
           response =>
           {
               JToken foundValue;
               if (!JObject.Parse(response).TryGetValue("isInLeague", out foundValue))
                   return;

               var value = foundValue.ToObject<Boolean>();
               Debug.Log("IsPlayerInEvent :: " + value);
           });
    }

    /// <summary>
    /// Logs the first entries, using indexes 0 through 99 as the range sent to the server.
    /// </summary>
    public void CheatGetLeaderboardLeague()
    {
        const int startIndex = 0;
        const int endIndex = 99;

        const string gameSparksRequest = "GetLeagueLeaderboard";

        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest,
        "startIndex",
            startIndex,
        "endIndex",
            endIndex)
        .Subscribe(
           response =>
           {
               JToken foundValue;
               if (!JObject.Parse(response).TryGetValue("leaderboard", out foundValue))
                   return;

               var leaderboard = foundValue.ToObject<List<LeaderboardData>>();
               if (leaderboard != null)
               {
                   Debug.Log("leaderboard :: " + leaderboard);
               }
               else
               {
                   Debug.Log("leaderboard == NULL ");
               }
           });
    }

    /// <summary>
    /// Sends the leave request and ignores the response. Local league data stays unchanged until
    /// the next refresh.
    /// </summary>
    public void CheatLeaveLeague()
    {
        const string gameSparksRequest = "CheatLeaveLeague";

        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest
        ).Subscribe(response =>
			{
			
			});
    }

    /// <summary>
    /// Expects the full command text with exactly one argument after it, split on single spaces.
    /// "leagues.stopleaguecheat true" gives two parts, and "true" parses, in any letter case, to
    /// startNow = true.
    /// </summary>
    public void CheatStopParticipatingInLeague(string msg)
    {
        const string gameSparksRequest = "CheatStopOngoingLeague";
	    bool startNow;
        var msgArray = msg.Split(new []{' '});
        // Extra spaces or a missing argument change the part count, and the command is rejected
        // with a usage warning.
        if (msgArray.Length != 2 || !Boolean.TryParse(msgArray[1], out startNow))
        {
            Debug.LogWarning("stopleaguecheat command requires startNow parameter (true|false) ie 'leagues.stopleaguecheat true'");
            return;
        }
        Debug.Log("Waiting for finding league and stopping participating in it...");

        // The server receives startNow as 1 or 0 rather than a boolean.
        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest,
        "startNow",
        (startNow ? 1 : 0))
        .Subscribe(response =>
            {
                //Player stopped participitating in ongoing contest and search for finishing.
                Debug.Log("Player has stopped participating in ongoing league");
                // After the server confirms, league data is fetched again and applied through
                // OnLeagueUpdated, so the reactive properties and the end-of-period timer reflect
                // the stopped league.
                var getUpdateResult =
                     GameSparksManager.SendRequest("LeaguesManager", "GetLeagueData")
                         .Select(
                             resp =>
                             {
                                 JToken foundValue;
                                 if (!JObject.Parse(resp).TryGetValue("result", out foundValue))
                                     throw new Exception("LeaguesManager : field result is not parsed");
                                 var value = foundValue.ToObject<LeaguesData>();
                                 Debug.Log("League was updated");
                                 return value;
                             });

                getUpdateResult
                    .Subscribe(OnLeagueUpdated)
                    .AddTo(_disposables);                
            });
    }

    /// <summary>
    /// Asks the server to score a won match with one destroyed gate and one destroyed core, then
    /// logs the returned CheatLeagueScore.
    /// </summary>
    public void CheatWinMatchLeague()
    {
        const string gameSparksRequest = "CheatCalculateScore";
        const int win = 1;
        const int lose = 0;
        const int draw = 0;
        const int opponentDestroyedGateCount = 1;
        const int opponentDestroyedCore = 1;

        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest,
        "isWin",
        win,
        "isLose",
        lose,
        "isDraw",
        draw,
        "opponentDestroyedGateCount",
        opponentDestroyedGateCount,
        "opponentDestroyedCore",
        opponentDestroyedCore)
        .Subscribe(
           response =>
           {
               JToken foundValue;
               if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                   return;
               // A present but blank "result" logs a warning instead of deserializing.
               if (foundValue.ToString().CompareTo(string.Empty) != 0)
               {
                   var value = foundValue.ToObject<CheatLeagueScore>();
                   Debug.Log("winMatchCount :: " + value);
               }
               else
               {
                   Debug.LogWarning("winMatchCount == NULL");
               }
           });
    }

    /// <summary>
    /// Same as CheatWinMatchLeague, but the flags mark a loss: isWin is 0 and isLose is 1.
    /// </summary>
    public void CheatLoseMatchLeague()
    {
        const string gameSparksRequest = "CheatCalculateScore";
        const int win = 0;
        const int lose = 1;
        const int draw = 0;
        const int opponentDestroyedGateCount = 1;
        const int opponentDestroyedCore = 1;

        GameSparksManager.SendRequest(
        "LeaguesManager",
        gameSparksRequest,
        "isWin",
        win,
        "isLose",
        lose,
        "isDraw",
        draw,
        "opponentDestroyedGateCount",
        opponentDestroyedGateCount,
        "opponentDestroyedCore",
        opponentDestroyedCore)
        .Subscribe(
           response =>
           {
               JToken foundValue;
               if (!JObject.Parse(response).TryGetValue("result", out foundValue))
                   return;
               if (foundValue.ToString().CompareTo(string.Empty) != 0)
               {
                   var value = foundValue.ToObject<CheatLeagueScore>();
                   Debug.Log("winLoseCount :: " + value);
               }
               else
               {
                   Debug.LogWarning("winLoseCount == NULL");
               }
           });
    }
#endregion
}
