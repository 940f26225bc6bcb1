/*
 * Runs the screen between choosing to battle and the battle scene: it closes the doors, searches
 * for a match through the coordinator, and reacts to each find status the search reports.
 * Initialize starts the search, and OnFindStatusChanged sends each status to a handler. A handler
 * may cancel, show a popup, fall back to an AI match by rewriting the match parameters and calling
 * Initialize again, or call OnStarted. OnStarted loads the battle scene and drives the loading bar
 * from the game state's load events. Search subscriptions live in their own disposable group so
 * that a restarted search can drop them without touching the screen's other subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public partial class BattleIntroController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize, IMenuControllerExit
{    
        /// <summary>
        /// Duration of the black fade that Exit plays; each eased value is written as the alpha of
        /// _fadeOut.
        /// </summary>
        [Header("UI")]
    [SerializeField]
    private float _fadeOutTimeInSeconds = 0.2f;

    [Header("Veils")]
    [SerializeField]
    private Image _upperVeil;
    [SerializeField]
    private Image _lowerVeil;

    [Header("Searching")]
    [SerializeField]
    private Button _cancelButton;
    [SerializeField]
    private RectTransform _searchingPanel;
    [SerializeField]
    private Animation _Doors;

    [Header("Versus")]
    [SerializeField]
    private TMPro.TextMeshProUGUI _versusText;
    [SerializeField]
    private TMPro.TextMeshProUGUI _searchingText;
    [SerializeField]
    private Transform _vfxVS;
    [SerializeField]
    private Transform _vfxPlayer;
    [SerializeField]
    private Transform _vfxOpponent;
    [SerializeField]
    private GameObject _vfxVSPrefab;
    [SerializeField]
    private GameObject _vfxPlayerPrefab;
    [SerializeField]
    private GameObject _vfxOpponentPrefab;
    [SerializeField]
    private Easing.Function _versusEasing;
    
	[SerializeField]
	private Image _fadeOut;
	
	[SerializeField]
	private Slider _loadingBar;

	[Header("Local Player")]
    [SerializeField]
    private PlayerData _localPlayerData = new PlayerData();
    [Header("Opponent Player")]
    [SerializeField]
    private PlayerData _opponentPlayerData = new PlayerData();

    private const string kInfo_MatchNotFound_Title       = "info_match_not_found_title";
    private const string kInfo_MatchNotFound_Message     = "info_match_not_found_message";

    private const string kBattleScene                    = "BattleGameStateScene";

    private const string kBeginGameAudio                 = "Audio/AudioBlocks/ui/ui_beginGame";
    private const string kAudioBlock_DoorSlide           = "Audio/AudioBlocks/ui/ui_gateSlide";

    private const string kInfo_SearchOpponent            = "battleintro_searching";
    private const string kInfo_JoinAsSpectator           = "spectator_battleintro_joining";

    /// <summary>
    /// Highest medal level that still gets an AI match when no opponent is found; a player at level
    /// 3 gets one, a player at level 4 gets the not-found popup instead.
    /// </summary>
    private const int MAX_MEDAL_LEVEL_FOR_AI_MATCH = 3;

    /// <summary>
    /// Holds the loading-bar tick subscription; each stage disposes the previous one so that only
    /// one tick stream moves the bar at a time.
    /// </summary>
    private IDisposable _loadingInterpDisposable;

    /// <summary>
    /// Subscriptions kept for the screen's whole life; OnDestroy clears them, and the Disposable
    /// made in OnInject then hides the spinner.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();
    /// <summary>
    /// Subscriptions for the current search only; FindBattleMatch clears them first, so a restarted
    /// search cannot receive statuses from an earlier one.
    /// </summary>
    private CompositeDisposable _findMatchDisposables = new CompositeDisposable();


    [System.Serializable]
    public class PlayerData
    {
        public RectTransform panelTransform;
        public RectTransform heroTransform;
        public Easing.Function easing;
        public float easingDuration;
        public TMPro.TextMeshProUGUI username;
        public TMPro.TextMeshProUGUI level;
        public TMPro.TextMeshProUGUI medals;
    }

    [Inject]
    IMenuStack MenuStack;
    [Inject(Id = "PopupStack")]
    private IMenuStack PopupStack;
    [Inject]
    private IMedalsManager MedalsManager;
    [Inject]
    private IBattleLogManager BattleLogManager;
    [Inject]
    private IBattleMatchCoordinator BattleMatchCoordinator;
    [Inject]
    private IBattleMatchFinder BattleMatchFinder;
    [Inject]
    private IBattleMatchParticipants BattleMatchParticipants;
    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;

    [Inject]
    private IAccountStatusManager AccountStatusManager;
    [Inject]
    private IAudioManager AudioManager;
    [Inject]
    private IAuthentication Authentication;
    [Inject]
    private IFortressAudioUtility FortressAudioUtility;
    [Inject]
    private IGameSceneManager GameSceneManager;
    [Inject]
    private IInstanceProvider InstanceProvider;
    [Inject]
    private ILocalizationManager LocalizationManager;
    [Inject]
    private IUpdateManager UpdateManager;
    [Inject]
    private ITimerManager TimerManager;
    [Inject]
    private DecksManagerExchanger DecksManagerExchanger;
    [Inject]
    private IExceptionHandler ExceptionHandler;
    [Inject]
    private IGameSparksManager GameSparksManager;
    [Inject]
    private ITouchInput TouchInput;
    [InjectOptional]
    private IHandheld Handheld;
    [Inject]
    private IFortressDataCache FortressDataCache;
    [Inject]
    private IResourceManager ResourceManager;
    [Inject]
    private IUnityObjectManager UnityObjectManager;
    [Inject]
    private IPendingMatchManager PendingMatchManager;
    [Inject]
    private ILeagueManager LeaguesManager;
    [Inject]
    private ITutorialStepManager TutorialStepManager;

    public object MenuParams { get; set; }
    /// <summary>
    /// Set by OnStarted so that a second start status, or a NotFound that arrives after the start,
    /// does nothing.
    /// </summary>
    private bool _matchTransitionBlocked = false;

    public class Parameters
    {
        public BattleMatchParameters BattleMatchParameters = new BattleMatchParameters();
    }

    /// <summary>
    /// Creates an empty Parameters the first time it is read with no menu parameters, so later
    /// reads and the AI fallback share the same object.
    /// </summary>
    private BattleMatchParameters BattleMatchParameters
    {
        get
        {
            if (MenuParams.IsNull()) { MenuParams = new Parameters(); }
            return (MenuParams as Parameters).BattleMatchParameters;
        }
    }

	private enum MatchFindResult
	{
		Banned,
		NotFound,
		Found
	}
	/// <summary>
	/// Set by OnNotFound before it calls Initialize, so the retry searches again without replaying
	/// the door and audio setup.
	/// </summary>
	private bool _failedMatchAI;
    public void Initialize()
    {
        _matchTransitionBlocked = false;
        // A league match that has already been found skips searching and goes straight to the
        // battle load.
        if (BattleMatchParameters.IsPlayerInLeague && BattleMatchParameters.StartFoundedLeagueMatch)
        {
            OnStarted(BattleType.League);
        } else if (_failedMatchAI) {
            _failedMatchAI = false;
            FindBattleMatch();
        } else {
            // The search is started at subscription through DoOnSubscribe, together with the UI
            // setup and the delayed audio.
            Observable.WhenAll(InitializeUI(), InitializeAudio())
                .DoOnSubscribe(FindBattleMatch)
                .Subscribe()
                .AddTo(_disposables);
        }
    }

    public IObservable<Unit> Exit()
    {
        // The fade completes before _onExited is raised, and ForceExit waits on that event.
        return Observable.WhenAll(
                Easing.ObservableEase(Easing.Function.Linear, _fadeOutTimeInSeconds)
                .Do(f => _fadeOut.color = new Color(0, 0, 0, f)))
            .AsUnitObservable()
            .DoOnSubscribe(() => 
                {
                    _fadeOut.gameObject.SetActive(true);
                    // Undoes the flag that OnInject sets while the screen is open.
                    GameSparksManager.AssumeNetworkNotReachable = false;
                })
            .DoOnCompleted(() => _onExited.SafeEvaluate());
    }

    public IObservable<Unit> ForceExit()
    {
        // Pops this menu and emits when the exit fade raises _onExited, so callers can wait until
        // the screen has faded out.
        return Observable.FromEvent(
            e => _onExited += e,
            e => _onExited -= e)
            .DoOnSubscribe(() => MenuStack.PopMenu(containerCloseRequest: false));
    }

    private event Action _onExited;

    private IObservable<Unit> InitializeUI()
    {
        return Observable.ReturnUnit()
            .DoOnSubscribe(() =>
            {
                // The doors close while searching; OnStartedAssemblingTeam and OpenDoors later
                // swap in the open clip.
                _Doors.clip = _Doors.GetClip("DoorsClose");
                _Doors.Play();
                _searchingPanel.gameObject.SetActive(true);
                _searchingText.text = CurrentMatchParameters.SpectatorMode ? LocalizationManager.Localize(kInfo_JoinAsSpectator) : LocalizationManager.Localize(kInfo_SearchOpponent);
                _localPlayerData.panelTransform.gameObject.SetActive(false);
                _opponentPlayerData.panelTransform.gameObject.SetActive(false);
                _versusText.transform.SetLocalScale(0);
				_loadingBar.gameObject.SetActive(false);

				// A tutorial match cannot be cancelled, so the button is hidden and not only
				// disabled.
				if (CurrentMatchParameters.IsTutorial) _cancelButton.gameObject.SetActive(false);

                // The veils are turned on a second after setup instead of right away.
                TimerManager.ObserveAfter(1).Subscribe(_ => {
                    _upperVeil.enabled = true;
                    _lowerVeil.enabled = true;
                }).AddTo(_disposables);
            });
    }

    private IObservable<Unit> InitializeAudio()
    {   
        // The find-match music starts at subscription, but the begin-game effect plays only after
        // the 0.3 second delay.
        return Observable.ReturnUnit()
            .Delay(TimeSpan.FromSeconds(0.30f))
            .DoOnSubscribe(FortressAudioUtility.PlayFindMatchMusic)
            .Do(_ => AudioManager.PlaySFX(kBeginGameAudio));
    }

    private IObservable<Unit> UpdatePlayerDeckForSpectator()
    {
        // A spectator of a league match needs both decks refreshed before the intro panels can be
        // filled; in every other case this completes at once.
        if (CurrentMatchParameters.SpectatorMode && PendingMatchManager.CurrentPendingMatch.Value.BattleType == BattleType.League)
        {
            IObservable<BattleDeck> observablePlayerDeck = LeaguesManager.UpdatePlayerDeckForSpectator();
            IObservable<BattleDeck> observableOpponentDeck = LeaguesManager.UpdateOpponentDeckForSpectator();

            return Observable
                .WhenAll(observablePlayerDeck, observableOpponentDeck)
                .AsUnitObservable();
        }

        return Observable.Return(Unit.Default);
    }

    private IObservable<Unit> StartMatchAudio()
    {
        return Observable.ReturnUnit()
            .DoOnSubscribe(() => AudioManager.PlaySFX(kAudioBlock_DoorSlide));
    }

    private void FindBattleMatch()
    {
        // Drops the previous search and its pending AI timer before a new one starts.
        _findMatchDisposables.Clear();
        if (BattleMatchParameters.SinglePlayer)
        {
            Debug.LogWarning("Battle Match Parameter found to be single player in FindBattleMatch()");
        }
        BattleMatchCoordinator.UpdateCurrentMatchParameter(BattleMatchParameters);
        var aiDelay = 0f;
        // A non-tutorial single-player match waits 3 seconds before the coordinator is asked, so
        // the AI fallback still shows the searching screen briefly; otherwise the delay is 0.
        if (CurrentMatchParameters.SinglePlayer && !CurrentMatchParameters.IsTutorial)
        {
            aiDelay = 3f;
        }
        //We want to give the player a minimum number of seconds to wait before AI starts
        
        aiMatchCoordination =
            TimerManager
            .ObserveAfter(aiDelay)
            .Subscribe(_ =>
        {
            // The spinner shows while the find runs and hides when it completes or fails, and
            // every status goes to OnFindStatusChanged.
            BattleMatchCoordinator
                .FindMatch(CurrentMatchParameters)
                .DoOnSubscribe(ShowSpinner)
                .DoOnTerminate(HideSpinner)
                .Subscribe(OnFindStatusChanged)
                .AddTo(_findMatchDisposables);
        }).AddTo(_findMatchDisposables);
    }

    /// <summary>
    /// The timer subscription from the latest FindBattleMatch, kept so OnCancelMatch can stop a
    /// single-player search before it reaches the coordinator.
    /// </summary>
    private IDisposable aiMatchCoordination;

    private void OnSearching()
    {
        _cancelButton.interactable = true;
    }

    private void OnCanceled()
    {
        ReturnToFrontEnd();
    }

    private void OnBanned()
    {
        PopupStack.PushMenu("Popups/BannedPopup");
    }

    private void OnFound()
    {
        _cancelButton.interactable = false;
        // The find is over, as on the AI fallback, so the next search may start.
        BattleMatchFinder.NullMatchAction();
    }

    IEnumerator WaitAndRestart()
    {
        // Uses real time, so the 3 second wait runs even if the time scale is zero.
        yield return new WaitForSecondsRealtime (3f);
        ExceptionHandler.RestartClient("BattleIntroController.cs");
    }

    private void OnNotFound()
    {
        if (_matchTransitionBlocked)
        {
            return;
        }
        // A disabled cancel button means the player already cancelled, since OnCancelMatch
        // disables it, or the search is over, so a NotFound in that state is treated as cancelled.
        var canceled = !_cancelButton.interactable;
        _cancelButton.interactable = false;
        // For example, a highest medal level of 2 takes the AI branch and a level of 4 takes the
        // popup branch.
        var ai_start = MedalsManager.HighestMedalLevel <= MAX_MEDAL_LEVEL_FOR_AI_MATCH;
        if (ai_start && !canceled) {
            Debug.LogWarning("Timed out AI injection occurs here");
            _failedMatchAI = true;
            // The find result is reset here as well as on OnFound, so the AI search that follows
            // can start.
            BattleMatchFinder.NullMatchAction();
            // The AI match plays the player's own deck, also after a league search.
            DecksManagerExchanger.CurrentManagerType = Zenject.Identifier.DecksManagersType.Default;
            (MenuParams as Parameters).BattleMatchParameters = new BattleMatchParameters()
            {
                SinglePlayer            = true,
                UseMatchTimer           = true,
                SpawnEnemyHero          = true,
                SpawnCapturePoint       = true,
                ShuffleDecks            = true,
                ShowIntroNotifications  = true,
                EnemyLoadoutId          = String.Empty,
                IsTutorial              = false
            };
            // The new single-player parameters are pushed into CurrentMatchParameters before
            // Initialize, because FindBattleMatch reads its AI delay from them; Initialize then
            // takes the _failedMatchAI branch.
            CurrentMatchParameters.Update(BattleMatchParameters);
            Initialize();
        }
        else
        {
            if (!canceled)
            {
                // The not-found popup shows only when the player did not cancel, but the search is
                // torn down and the screen closed in both cases.
                PopupStack.PushMenu(
                    "Popups/InfoPopup",
                    new InfoController.InfoParams
                    {
                        Title = LocalizationManager.Localize(kInfo_MatchNotFound_Title),
                        Message = LocalizationManager.Localize(kInfo_MatchNotFound_Message)
                    });
            }
            BattleMatchCoordinator.TerminateFindObserver();
            BattleMatchCoordinator.CancelFindMatch();
            ReturnToFrontEnd();            
            
        }

    }

    private void OnStartedAssemblingTeam()
    {
        _searchingPanel.gameObject.SetActive(false);
        // The door clip's length sets how long to wait, so the exit and team assembly start only
        // after the doors have opened.
        _Doors.clip = _Doors.GetClip("DoorsOpen");
        _Doors.Play();
        TimerManager
            .ObserveAfter(_Doors.clip.length)
            .Subscribe(_ =>
            {
                ForceExit().Subscribe();
                BattleMatchCoordinator.AssembleTeamStartFire();
            })
            .AddTo(_disposables);
    }

    private void OnRandomBattleStarted()
    {
        OnStarted(BattleType.Normal);
    }

    private void OnStarted(BattleType battleType)
    {
        // Runs once per screen; a Started and a MatchPlayed status may both arrive, and only the
        // first one is handled.
        if (_matchTransitionBlocked) { return; }
        _matchTransitionBlocked = true;

        CloseCancelMenu();
        // Concat runs each step after the previous one completes: spectator decks, then intro UI,
        // sound and player data together, then the old scene is unloaded and the battle scene
        // loaded.
        Observable.Concat(
            UpdatePlayerDeckForSpectator(),
            Observable.Merge(
            StartMatchUI(),
            StartMatchAudio(),
            PopulateData()),
            GameSceneManager.UnloadPreviousScene(),
            GameSceneManager.LoadScene(kBattleScene))
            .Subscribe()
            .AddTo(_disposables);

        // Fires when a battle game state can be found, which is when the battle scene's state has
        // been created.
        UpdateManager.WhenAsObservable(() => InstanceProvider.Get<IBattleGameState>() != null)
            .Subscribe(_ =>
            {
                // Touch input stays off while the battle loads; OnDestroy turns it back on.
                TouchInput.disabled = true;
                TouchInput.TouchUpdateDisabled = true;

                var gameState = InstanceProvider.Get<IBattleGameState>();
                gameState.BattleType = battleType;

                if(_loadingInterpDisposable != null){ _loadingInterpDisposable.Dispose(); }

                // Ten ticks 0.1 s apart, the first at once, each add 0.033, so the bar moves by
                // about 0.33 over 0.9 s; from 0 it ends near 0.33.
                _loadingInterpDisposable = 
                    Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(0.1f))
                    .Take(10)
                    .Subscribe(delegate{
                        _loadingBar.value += 0.033f;
                    });

                gameState.ObserveSceneLoaded().Subscribe(_ => {
                    // Each load event snaps the bar to its stage value of 0.33, 0.66 or 1 and
                    // restarts the ticks from there, so 0.66 plus ten ticks reaches about 0.99
                    // before the battle-loaded event sets 1.
                    _loadingBar.value = 0.33f;

                    if(_loadingInterpDisposable != null){ _loadingInterpDisposable.Dispose(); }

                    _loadingInterpDisposable = 
                        Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(0.1f))
                        .Take(10)
                        .Subscribe(delegate{
                            _loadingBar.value += 0.033f;
                        });
                }).AddTo(_disposables);

                gameState.ObserveHeroesExchanged().Subscribe(_ => {
                    _loadingBar.value = 0.66f;

                    if(_loadingInterpDisposable != null){ _loadingInterpDisposable.Dispose(); }

                    _loadingInterpDisposable = 
                        Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(0.1f))
                        .Take(10)
                        .Subscribe(delegate{
                            _loadingBar.value += 0.033f;
                        });
                }).AddTo(_disposables);

                gameState.ObserveBattleLoaded().Subscribe(_ => {
                    _loadingBar.value = 1f;
                }).AddTo(_disposables);
            })
            .AddTo(_disposables);
    }

    public void CancelMatchSearch()
    {
        OnCancelMatch();
    }

    private void OnCancelMatch()
    {
        // The interactable flag guards against a second cancel; it is re-enabled only by the
        // Searching status.
        if (!_cancelButton.interactable) { return; }
        _cancelButton.interactable = false;
        
        // A single-player search is only a local timer, so cancelling disposes that timer and
        // returns to the front end here instead of asking the coordinator.
        if (CurrentMatchParameters.SinglePlayer)
        {
            //Otherwise a new instance of online match pops up
            aiMatchCoordination.Dispose();
            HideSpinner();
            OnCanceled();
        }
        else
        {
            // For an online search the coordinator is asked to cancel, and the screen is left to
            // the statuses that follow.
            BattleMatchCoordinator.CancelFindMatch();
        }
    }

    void OnUserDisconnect(string opponentId)
    {
        // Once a battle game state exists the disconnect is ignored by this screen.
        if(InstanceProvider.Exists<BattleGameState>())
            return;

        Debug.Log("DISCONNECT: BattleIntroController User Disconnect");

        var disconnectParams = new DisconnectPopupController.Parameters
        {
            OpponentId = opponentId,
            Win = false,
            AdditionalLog = "OnUserDisconnect_BattleIntro"
        };

        // Continuing from the popup clears both the menu stack and the popup stack.
        disconnectParams
            .ObserveContinue
            .Subscribe(_ => {
                MenuStack.Clear();
                PopupStack.Clear();
            });

        PopupStack.PushMenu("Popups/DisconnectPopup", disconnectParams);
    }

    private void ReturnToFrontEnd()
    {
        // Restores the default decks manager, which a league search may have changed, before going
        // back.
        DecksManagerExchanger.CurrentManagerType = Zenject.Identifier.DecksManagersType.Default;
        FortressAudioUtility.PlayFrontEndMusic();
        // Lets the front end start another battle.
        InstanceProvider.RunUsing<FrontendMainPanel>(frontendMainPanel => {
            frontendMainPanel.CanBattle = true;
        });
        MenuStack.PopMenu(containerCloseRequest: false);

        CloseCancelMenu();
    }

    private void CloseCancelMenu()
    {
        // Only closes the top popup when it is the cancel-match info popup; the popup on top must
        // carry an InfoController with InfoParams for this check, and one still loading is left.
        if(PopupStack.Count > 0 && PopupStack.CurrentMenu != null &&
            (PopupStack.CurrentMenu.GetComponent<InfoController>().MenuParams as InfoController.InfoParams).TitleKey == "CancelMatch")
        {
            PopupStack.PopMenu(true);
        }
    }

    private void ShowSpinner()
    {
        // The activity indicator is touched only when the optional Handheld service is alive.
        if (Handheld.IsAlive())
        {
            Handheld.StartActivityIndicator();
        }
    }

    private void HideSpinner()
    {
        if (Handheld.IsAlive())
        {
            Handheld.StopActivityIndicator();
        }
    }

    private IObservable<Unit> PopulateData()
    {
        return Observable.ReturnUnit()
            .DoOnSubscribe(() =>
            {
                // Each participant is assigned to the local or the opponent panel and then filled
                // by the overload below.
                foreach (var playerId in BattleMatchParticipants.Participants)
                {
                    PlayerData data = null;
                    // A spectator sees the pending match's user as local and its opponent as the
                    // opponent; any other participant is skipped.
                    if (BattleMatchParameters.SpectatorMode)
                    {
                        if (playerId == PendingMatchManager.CurrentPendingMatch.Value.UserId)
                        {
                            data = _localPlayerData;
                        }
                        else if (playerId == PendingMatchManager.CurrentPendingMatch.Value.OpponentId)
                        {
                            data = _opponentPlayerData;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Outside spectating, the signed-in user fills the local panel and every
                        // other participant writes to the opponent panel.
                        data = playerId == Authentication.UserId ? _localPlayerData : _opponentPlayerData;
                    }
                    PopulateData(data, playerId);
                }
            });
    }

    private void PopulateData(PlayerData data, string playerId)
    {
        data.username.text = BattleMatchParticipants.GetDisplayNameForPlayerId(playerId);
        var battleDeck = BattleMatchParticipants.GetBattleDeckForPlayerId(playerId);
        // The stored level is shown plus one, so a PlayerLevel of 0 is passed to the localized
        // string as 1.
        data.level.text = LocalizationManager.Localize("BattleIntro_level", new object[] { battleDeck.PlayerLevel + 1 });
        data.medals.text = LocalizationManager.Localize("BattleIntro_medals", new object[] { battleDeck.PlayerMedals });
        var heroId = battleDeck.SelectedHeroId.cardId;
        // The hero's intro prefab is found through the hero table by the selected hero's card id,
        // then loaded and placed under the panel's hero transform.
        var heroData = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroId);
        var heroPrefab = ResourceManager.LoadAsset(heroData.battleIntroPrefabPath);
        var heroInstance = UnityObjectManager.Instantiate(heroPrefab, data.heroTransform);
        // Clears the instance's rect transform under the hero transform.
        heroInstance.transform.GetRectTransform().Clear();
    }

    [Inject]
    void OnInject()
    {
        // The front end's network controller is disabled while this screen is open, and OnDestroy
        // enables it again.
        var frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
        if (frontEndGameState != null)
        {
            (frontEndGameState as FrontEndGameState).NetCont.Disabled = true;
        }
        // Stays set until Exit begins or the screen is destroyed without exiting.
        GameSparksManager.AssumeNetworkNotReachable = true;
        _matchTransitionBlocked = false;

        _cancelButton.OnClickAsObservable().Subscribe(_ => OnCancelMatch()).AddTo(_disposables);

        // Clearing _disposables also runs this, so the spinner is hidden whenever the screen's
        // subscriptions are cleared.
        Disposable.Create(HideSpinner).AddTo(_disposables);        
    }

    /// <summary>
    /// Undoes what OnInject and OnStarted changed: the network controller, touch input, both
    /// subscription groups and the loading-bar ticks.
    /// </summary>
    void OnDestroy()
    {        
        var frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
        if (frontEndGameState != null)
        {
            (frontEndGameState as FrontEndGameState).NetCont.Disabled = false;
        }
        TouchInput.disabled = false;
        TouchInput.TouchUpdateDisabled = false;
        _findMatchDisposables.Clear();
        _disposables.Clear();
        
        if(_loadingInterpDisposable != null){ _loadingInterpDisposable.Dispose(); }
    }

    /// <summary>
    /// Calls to this method are compiled away unless the DEBUG_LOG symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    private void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }

    /// <summary>
    /// Opens the doors the same way OnStartedAssemblingTeam does, but does not schedule the exit.
    /// </summary>
    private void OpenDoors()
        {
            _searchingPanel.gameObject.SetActive(false);
            _Doors.clip = _Doors.GetClip("DoorsOpen");
            _Doors.Play();
        }

    private void ShowLocalPlayerPanel()
        {
            _localPlayerData.panelTransform.gameObject.SetActive(true);
        }

    private void SpawnVersusVfx()
        {
            // The versus effect is placed at the anchor's position and parented to it, without
            // rotation.
            UnityEngine.Object.Instantiate(_vfxVSPrefab, _vfxVS.transform.position, Quaternion.identity, _vfxVS);
        }

    private void ShowOpponentPlayerPanel()
        {
            _opponentPlayerData.panelTransform.gameObject.SetActive(true);
        }

    private void ShowLoadingBar()
        {
			_loadingBar.gameObject.SetActive(true);
			// Starts the bar from 0, the value the first tick stream in OnStarted adds to.
			_loadingBar.value = 0f;
        }

    private void OnFindStatusChanged(BattleFindStatus status)
    {
        // Started and MatchPlayed both start a normal battle; a status with no entry here makes
        // the indexer throw KeyNotFoundException.
        new Dictionary<BattleFindStatus, Action>
        {
            { BattleFindStatus.Searching       ,OnSearching                     },
            { BattleFindStatus.Canceled        ,OnCanceled                      },
            { BattleFindStatus.Banned          ,OnBanned                        },
            { BattleFindStatus.Found           ,OnFound                         },
            { BattleFindStatus.NotFound        ,OnNotFound                      },
            { BattleFindStatus.Started         ,OnRandomBattleStarted           },
            { BattleFindStatus.MatchPlayed     ,OnRandomBattleStarted           },
            { BattleFindStatus.AssemblingTeam  ,OnStartedAssemblingTeam         },
        }[status]();
    }
}
