/*
 * Runs the post-battle results screen as one sequential UniRx chain built in Initialize. The chain
 * closes the doors, shows the victory, defeat or draw text and marks destroyed gates, then waits
 * for the battle rewards observable from the menu parameters. It then reveals the hero, currency
 * and chest rewards, leaves the network session, tallies trophies, loads the front-end scene and
 * finally applies chest and currency rewards. _battleRewards is filled partway through the chain
 * and read by every later step, so those steps must stay after UpdateBattleRewards. All
 * subscriptions go into _disposables, which OnDestroy disposes together with the separate
 * reward-timeout handle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using TMPro;
using UniRx;
using System;

public partial class BattleResultsController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
    /// <summary>
    /// Both veil images are enabled by a one-second timer started in Initialize.
    /// </summary>
    [Header("Veils")]
    [SerializeField]
    Image _upperVeil;

    [SerializeField]
    Image _lowerVeil;

	/// <summary>
	/// Hidden at the start of Initialize and shown by ShowContinueButton, which then waits for a
	/// click before the chain can go on.
	/// </summary>
	[SerializeField]
    Button _continueButton;

    /// <summary>
    /// Hidden at the start of Initialize and shown only by ShowProceedButton.
    /// </summary>
    [SerializeField]
    Button _proceedButton;


    [Header("In Game")]
	[SerializeField]
    TextMeshProUGUI _winLoseText;

    [SerializeField]
    GameObject _winLoseTextContainer;

    [SerializeField]
    GameObject _rewardsPanel;

    [SerializeField]
    Animation _Doors;

    [Header("VFX")]
    [SerializeField]
    GameObject _victoryGlowPlayerPrefab;

    [SerializeField]
    GameObject _victoryGlowOpponentPrefab;

    [SerializeField]
    GameObject _defeatFire;

    [SerializeField]
    string _victoryGateAudioID;

	[Header("Results")]
    [SerializeField]
    PlayerData _opponentData;

    [SerializeField]
    PlayerData _localData;

    [Header("Hero Data")]
    [SerializeField]
    GameObject _heroParent;

    [SerializeField]
    Image _heroIcon;

    [SerializeField]
    TextMeshProUGUI _heroLevel;

    [SerializeField]
    TextMeshProUGUI _heroCardCount;

    [SerializeField]
    TextMeshProUGUI _heroCardChange;

    [SerializeField]
    Image _heroXPImage;

    [Header("Trophies Data")]
    [SerializeField]
    GameObject _trophiesParent;

    [SerializeField]
    TextMeshProUGUI _trophiesCount;

    [SerializeField]
    TextMeshProUGUI _trophiesChange;

    [SerializeField]
    GameObject _trophiesEffect;

    [Header("Soft Currency")]
    [SerializeField]
    GameObject _softCurrencyParent;

    [SerializeField]
    TextMeshProUGUI _softCurrencyCount;

    [Header("Hard Currency")]
    [SerializeField]
    GameObject _hardCurrencyParent;

    [SerializeField]
    TextMeshProUGUI _hardCurrencyCount;

    [Header("Medals")]
    [SerializeField]
    GameObject _medalsParent;

    [SerializeField]
    TextMeshProUGUI _medalsCount;

    [Header("Chest")]
    [SerializeField]
    GameObject _lockedChestPrefabAnchor;

    [SerializeField]
    GameObject _levelUpChestPrefabAnchor;

    [Header("Weapon")]
    [SerializeField]
    GameObject _levelUpWeaponPrefabAnchor;

    /// <summary>
    /// Holds every chain and asset-load subscription. It is recreated on each Initialize and
    /// disposed in OnDestroy, so OnDestroy relies on Initialize having run first.
    /// </summary>
    private CompositeDisposable _disposables;

    /// <summary>
    /// Reward-fetch timeout, kept apart from _disposables so the chain can cancel it once rewards
    /// arrive without disposing everything else.
    /// </summary>
    private IDisposable _timeoutDisposable;

    [Inject]
    private IInstanceProvider    InstanceProvider;

    [Inject]
    private IBattleMatchParticipants BattleMatchParticipants;

    [Inject]
    private ITimerManager        TimerManager;

    [Inject]
    private IUpdateManager       UpdateManager;

    [Inject]
    private IDesignDataManager   DesignDataManager;

    [Inject]
    private IAudioManager        AudioManager;

    [Inject]
    private IAuthentication      Authentication;

    [Inject]
    private ICardUtility         CardUtility;

    [Inject]
    private IChestTokensManager  ChestTokensManager;

    [Inject]
    private ICurrencyManager     CurrencyManager;

    [Inject]
    private DecksManagersFactory DecksManagersFactory;

    [Inject]
    private IFortressDataCache   FortressDataCache;

    [Inject]
    private IGameSceneManager    GameSceneManager;

    [Inject]
    private ILocalizationManager  LocalizationManager;

    [Inject]
    private ILockedChestManager  LockedChestManager;

    [Inject]
    private IMedalsManager       MedalsManager;

    [Inject]
    private IMenuStack MenuStack;

    [Inject]
    private INetworking Networking;

    [Inject]
    private IQuestManager        QuestManager;

    [Inject]
    private IResourceManager     ResourceManager;

    [Inject]
    private IUnityObjectManager  UnityObjectManager;

    [Inject]
    private SmartConsole         SmartConsole;

    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;

    [Inject]
    private ITouchInput TouchInput;

    [Inject]
    private IExceptionHandler ExceptionHandler;

    [Inject]
    private IFrontEndMessageManager FrontEndMessageManager;

    [Inject(Id = "PopupStack")]
    private IMenuStack PopupStack;

    private const Easing.Function _standardEaseFunction = Easing.Function.BackEaseOut;

    /// <summary>
    /// Halved in UpdateTrophies, giving a 0.1 second pause between the trophy effect and the change
    /// text.
    /// </summary>
    private const float _standardEaseTime = 0.2f;

    /// <summary>
    /// Pause before the locked chest and before the trophy tally start.
    /// </summary>
    private const float _standardWaitTime = 0.8f;

    /// <summary>
    /// The result-text hit and the tally-done sound use the same audio block.
    /// </summary>
    private const string kAudioBlock_ResultText     = "Audio/AudioBlocks/ui/ui_cardRevealCommon";
    private const string kAudioBlock_GateSlide      = "Audio/AudioBlocks/ui/ui_gateSlide";
    private const string kAudioBlock_QuestTally     = "Audio/AudioBlocks/ui/ui_questTally";
    private const string kAudioBlock_QuestTallyDone = "Audio/AudioBlocks/ui/ui_cardRevealCommon";
    private const string kAudioBlock_RewardsEarned  = "Audio/AudioBlocks/ui/ui_rewardsEarned";
    private const string kAudioBlock_TokenAdd       = "Audio/AudioBlocks/ui/ui_tokenAdd";

    public object MenuParams { get; set; }

    /// <summary>
    /// Casts MenuParams on every access; a MenuParams of another type makes the cast throw.
    /// </summary>
    private BattleResultsMenuParams Params { get { return (BattleResultsMenuParams)MenuParams;}}

    /// <summary>
    /// Console cheat variable, created again on each Initialize. The button steps test it as a bool
    /// and skip waiting for a click when it is set.
    /// </summary>
    private SmartConsole.Variable<bool> _autoBattle;

    // Results members

    private BattleRewards _battleRewards = null;

    /// <summary>
    /// Waits in real time, so Time.timeScale has no effect, giving the reconnect popup one second
    /// on screen before the client restarts.
    /// </summary>
    IEnumerator WaitAndRestart()
    {
        yield return new WaitForSecondsRealtime(1.0f);
        ExceptionHandler.RestartClient("BattleResultsController.cs: Timeout");
    }
        

    /// <summary>
    /// Builds and subscribes the whole results sequence. Steps inside Observable.Concat start only
    /// after the previous one completes, so the listed order is the order seen on screen.
    /// </summary>
    public void Initialize()
    {
        // Touches stay blocked until a button step enables them again.
        DisableTouchInput();

        // A repeated Initialize on the same object first tears down the earlier chain and its
        // timers.
        if(_disposables != null)
        {
            _disposables.Dispose();
        }
        _disposables = new CompositeDisposable();

        // The quest manager is told about the match before anything is shown. Both Draw and Lose
        // count as not won.
        QuestManager.MatchPlayed(Params.Result == BattleResultsMenuParams.MatchResult.Win, CurrentMatchParameters.IsTutorial);

        _autoBattle =
            SmartConsole.CreateVariable(
                "cheat.autoBattle", 
                "automatically battle", 
                false);


        _proceedButton.gameObject.SetActive(false);
        _continueButton.gameObject.SetActive(false);
        TimerManager.ObserveAfter(1.0f).Subscribe( () => 
        {
            _upperVeil.enabled = true;
            _lowerVeil.enabled = true;
        }).AddTo(_disposables);

        // Shows the medal count as it was before this battle. The signed change stays hidden until
        // UpdateTrophies.
        if (_trophiesParent != null)
        {
            _trophiesParent.SetActive(true);

            if(_trophiesCount != null)
            {
                _trophiesCount.text = MedalsManager.MedalsCount.ToString();
            }

            if (_trophiesChange != null)
            {
                _trophiesChange.gameObject.SetActive(false);
            }
        }

        if (_winLoseTextContainer != null)
        {
            _winLoseTextContainer.SetActive(false);
        }

        HideRewards();

        if(_heroIcon != null)
        {
            var decksManager = DecksManagersFactory.Create();
            string imagePath = FortressDataCache.GetTable<HeroDataTable>().GetValue(decksManager.GetSelectedHero()).battleResultsImagePath;
            _heroIcon.sprite = ResourceManager.LoadAsset<Sprite>(imagePath);
        }

        // The opponent name goes through the null-safe helper, but the local name is used
        // directly, so _localData.username must be assigned.
        SetOptionalActive(_opponentData.username, false);
        _localData.username.gameObject.SetActive(false);
        var endGateDelay = TimeSpan.FromSeconds(1.0);

        // The arguments are built now, while the chain is assembled, and _battleRewards is still
        // null at this moment. Steps that read it are wrapped in Observable.Lazy so their methods
        // are called only when their turn comes. Methods passed directly, such as CloseDoors, run
        // their outer body right away and their inner delegate later. For example, the delays
        // give: doors close, 1.0 s, result text, 0.5 s, timeout armed, gates bounce, rewards
        // awaited.
        UniRx.Observable.Concat(
            // Add empty gates and prep and wait, start when the UI is ready
            ShowEmptyGate(),

            // Show victory/defeat text now
            CloseDoors(),
            Observable.Delay(Observable.ReturnUnit(), endGateDelay),
            ShowWinLoseText(),

            // Get the rewards and adjust the gates so they show up correctly
            Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(0.5)),
            Observable.Just(delegate 
                {
                    // Arms a 15 second timer once the rewards are about to be fetched. If it
                    // fires, a reconnect popup is shown and the client restarts one second later.
                    // It is disposed once the rewards arrive, or in OnDestroy.
                    if (_timeoutDisposable != null)
                    {
                        // Disposing any earlier handle first keeps only one timeout pending if
                        // this step runs again.
                        _timeoutDisposable.Dispose();
                        _timeoutDisposable = null;
                    }
                    _timeoutDisposable = TimerManager.ObserveAfter(15.0f).Subscribe( () => 
                        {
                            InfoController.InfoParams data = new InfoController.InfoParams
                            {
                                Title = LocalizationManager.Localize("error_reconnect_title"),
                                Message = LocalizationManager.Localize("error_reconnect_message"),
                                CloseByTap = false,
                            };
                            PopupStack.PushMenu("Popups/InfoPopup", data);
                            StartCoroutine(WaitAndRestart());
                        });
                }),
            ShowEarnedGates(),
            UpdateBattleRewards(),
            Observable.Just(delegate 
                {
                    // The rewards have arrived, so the pending reconnect timeout is cancelled.
                    // Without this, the client would restart 15 seconds after the fetch started,
                    // even on success.
                    if (_timeoutDisposable != null)
                    {
                        _timeoutDisposable.Dispose();
                        _timeoutDisposable = null;
                    }
                }),


            // Show the rewards one by one
            Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(0.20000000298023224)),
            Observable.Lazy(ShowAndApplyHero),

            Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(0.20000000298023224)),
            // Once we are done with the hero rewards we will unload the previous scene for memory savings
            GameSceneManager.UnloadPreviousScene(),

            Observable.Lazy(ShowSoftCurrency),
            Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(0.20000000298023224)),

            Observable.Lazy(ShowHardCurrency),
            Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(0.20000000298023224)),

            Observable.Lazy(ShowBattleRewardChest),
            Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(0.20000000298023224)),

            Observable.Just(
                () =>
                {
                    // Leaves the network session only after the hero, currency and chest rewards
                    // have been shown, and before the trophy tally and scene load.
                    Networking.Leave();
                }),

            // Now for the final stuff. 

            // First update the Trophies
            Observable.Lazy(UpdateTrophies),

            // Next go home and wait
            GameSceneManager.LoadScene("FrontendGameStateScene"),

            ApplyChestRewards(),
            ShowContinueButton(),
            ApplyCurrencyRewards()

        ).Subscribe().AddTo(_disposables);
    }

    /// <summary>
    /// Adds "+" only for positive values; negative numbers keep the minus sign from ToString. For
    /// example, 5 becomes "+5", -3 becomes "-3" and 0 becomes "0".
    /// </summary>
    private static string ValueWithSignPrefix(int value)
    {
        string prefix = string.Empty;
        if (value > 0)
        {
            prefix = "+"; 
        }
        else if (value < 0)
        {
            prefix = string.Empty;
        }
        return string.Format("{0}{1}", prefix, value.ToString());
    }

	/// <summary>
	/// Every anchor is null-checked, so any of them may be left unassigned. ShowBattleRewardChest
	/// calls this again, which hides the currency panels shown just before the chest.
	/// </summary>
	void HideRewards()
	{
		if (_heroParent != null)
		{
			_heroParent.SetActive(false);
		}

		if (_softCurrencyParent != null)
		{
			_softCurrencyParent.SetActive(false);
		}

		if (_hardCurrencyParent != null)
		{
			_hardCurrencyParent.SetActive(false);
		}

		if (_medalsParent != null)
		{
			_medalsParent.SetActive(false);
		}

		if (_lockedChestPrefabAnchor != null)
		{
			_lockedChestPrefabAnchor.SetActive(false);
		}

        if (_levelUpChestPrefabAnchor != null)
        {
            _levelUpChestPrefabAnchor.SetActive(false);
        }

		if (_levelUpWeaponPrefabAnchor != null)
		{
			_levelUpWeaponPrefabAnchor.SetActive(false);
		}
	}

    /// <summary>
    /// Returns a cold observable, so the sound plays only when the result is subscribed, for
    /// example as a step in a Concat.
    /// </summary>
    IObservable<Unit> PlayRewardAudio()
    {
        return Observable.Just(
            () => 
            {
                AudioManager.PlaySFX(kAudioBlock_RewardsEarned, null, 1.0f);
            });
    }

    /// <summary>
    /// Stops the tally sound by the guid PlaySFX returned, then plays the finishing sound.
    /// </summary>
    void PlayTallyDoneAudio(Guid guid)
    {
        AudioManager.CancelSFX(guid);
        AudioManager.PlaySFX(kAudioBlock_QuestTallyDone, null, 1.0f);
    }

    /// <summary>
    /// Polls each update until one second has passed or a pending weapon id longer than two
    /// characters shows up. The completion callback then passes whatever id is pending at that
    /// moment. If only the timeout ended the wait, a short or missing id shows nothing unless the
    /// card table contains it.
    /// </summary>
    IObservable<Unit> ShowHeroQuestRewardWeapon()
    {
        if (_levelUpWeaponPrefabAnchor == null)
        {
            Debug.LogError("Weapon Reward Prefab is missing!");
            return Observable.ReturnUnit();
        }

        float currentTime = Time.time;

        return UpdateManager.WhenAsObservable(() => (Time.time > currentTime + 1.0f) || 
            (!string.IsNullOrEmpty(QuestManager.PendingWeaponRewardId) && QuestManager.PendingWeaponRewardId.Length > 2))
            .DoOnCompleted(() => ShowHeroQuestRewardWeapon_Internal(QuestManager.PendingWeaponRewardId));
    }

    /// <summary>
    /// Does nothing when the id is not in the card table. Otherwise the anchor is shown at once,
    /// while the prefab loads asynchronously and is placed under the anchor when it arrives.
    /// </summary>
    void ShowHeroQuestRewardWeapon_Internal(string id)
    {
        if (FortressDataCache.GetTable<CardDataTable>().ContainsKey(id))
        {
            PlayRewardAudio();
            _levelUpWeaponPrefabAnchor.SetActive(true);
            var weaponData = FortressDataCache.GetTable<CardDataTable>()[id];

            this.ResourceManager.LoadAssetAsync<GameObject>(weaponData.resultScreenPrefab).Subscribe(
                (go) => 
                {
                    var temp = UnityObjectManager.Instantiate(go, this._levelUpWeaponPrefabAnchor.transform);
                    temp.transform.Clear();
                }).AddTo(_disposables);
        }
    }

    /// <summary>
    /// Same timed wait as the weapon version, using the pending chest reward id and the chest
    /// table.
    /// </summary>
    IObservable<Unit> ShowHeroQuestRewardChest()
    {
        if (_levelUpChestPrefabAnchor == null)
        {
            Debug.LogError("Chest Reward Prefab is missing!");
            return Observable.ReturnUnit();
        }

        float currentTime = Time.time;

        return UpdateManager.WhenAsObservable(() => (Time.time > currentTime + 1.0f) || 
            (!string.IsNullOrEmpty(QuestManager.PendingChestRewardId) && QuestManager.PendingChestRewardId.Length > 2))
            .DoOnCompleted(() => ShowHeroQuestRewardChest_Internal(QuestManager.PendingChestRewardId));
    }

    /// <summary>
    /// Does nothing when the id is not in the chest table. Otherwise the prefab loads
    /// asynchronously under the chest anchor.
    /// </summary>
    void ShowHeroQuestRewardChest_Internal(string id)
    {
        if (FortressDataCache.GetTable<ChestDataTable>().ContainsKey(id))
        {
            PlayRewardAudio();
            _levelUpChestPrefabAnchor.SetActive(true);
            var chestData = FortressDataCache.GetTable<ChestDataTable>()[id];

            this.ResourceManager.LoadAssetAsync<GameObject>(chestData.resultScreenPrefab).Subscribe(
                (go) => 
                {
                    var temp = UnityObjectManager.Instantiate(go, this._levelUpChestPrefabAnchor.transform);
                    temp.transform.Clear();
                }).AddTo(_disposables);
        }
    }

	/// <summary>
	/// Called through Observable.Lazy, so _battleRewards is set. It returns at once when there is
	/// no locked chest, the chest id is empty or the anchor is missing. The prefab load is only
	/// started here; the chain moves on without waiting for it.
	/// </summary>
	IObservable<Unit> ShowBattleRewardChest()
	{
		if (_battleRewards.lockedChest == null || string.IsNullOrEmpty(_battleRewards.lockedChest.chestId) || _lockedChestPrefabAnchor == null)
		{
			return Observable.ReturnUnit();
		}

		// Order: 0.8 s pause, hide the reward panels shown so far, reward sound, then show the
		// chest anchor and start loading its prefab.
		return Observable.Concat(
			Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(_standardWaitTime)),

			Observable.Just(
				() =>
				{
                    HideRewards();
				}),

            PlayRewardAudio(),

            Observable.Just(
                () =>
                {
                    _lockedChestPrefabAnchor.SetActive(true);
                    var chestData = FortressDataCache.GetTable<ChestDataTable>().GetValue(_battleRewards.lockedChest.chestId);
                    this.ResourceManager
                        .LoadAssetAsync<GameObject>(chestData.resultScreenPrefab)
                        .Subscribe(
                            (go) => 
                            {
                                var temp = UnityObjectManager.Instantiate(go, this._lockedChestPrefabAnchor.transform);
                                temp.transform.Clear();
                            })
                        .AddTo(_disposables);
                })
		);
	}

	/// <summary>
	/// The opponent is the first participant whose id differs from the signed-in user. The local
	/// lookup yields null if the user's own id is not listed. Both rows then start with all gate
	/// icons hidden.
	/// </summary>
	IObservable<Unit> ShowEmptyGate()
	{
        return Observable.Just(delegate 
            {
                if (_opponentData.username != null)
                {
                    string opponentId = BattleMatchParticipants.Participants.FirstOrDefault(id => id != Authentication.UserId);
                    _opponentData.username.gameObject.SetActive(true);
                    _opponentData.username.text = BattleMatchParticipants.GetDisplayNameForPlayerId(opponentId);
                }

                if (_localData.username != null)
                {
                    string playerId = BattleMatchParticipants.Participants.FirstOrDefault(id => id == Authentication.UserId);
                    _localData.username.gameObject.SetActive(true);
                    _localData.username.text = BattleMatchParticipants.GetDisplayNameForPlayerId(playerId);
                }

                ShowEmptyGates(_opponentData);
                ShowEmptyGates(_localData);
            });
	}


    /// <summary>
    /// Both rows animate at the same time. The step completes once both rows have finished their
    /// bounces.
    /// </summary>
    IObservable<Unit> ShowEarnedGates() 
    {
        return Observable.WhenAll(
            ShowEarnedGates(_opponentData, Params.myLeftGateDestroyed, Params.myCoreDestroyed, Params.myRightGateDestroyed, opponent: true),
            ShowEarnedGates(_localData, Params.opponentLeftGateDestroyed, Params.opponentCoreDestroyed, Params.opponentRightGateDestroyed, opponent: false));
    }

    /// <summary>
    /// Music is chosen and started when this method is called, which is while Initialize builds the
    /// chain, not when this step's turn comes. A draw, or any other result, plays the defeat music.
    /// The door clip and slide sound wait for the step itself.
    /// </summary>
    IObservable<Unit> CloseDoors()
    {
        //Get the Victory or Defeat music paths from design data
        string victoryMusic = DesignDataManager.GetCachedValue<string>("Win.MusicClipPath");
        string defeatMusic = DesignDataManager.GetCachedValue<string>("Lose.MusicClipPath");

        if (Params.Result == BattleResultsMenuParams.MatchResult.Win)
        {
            AudioManager.PlayMusicOnce(victoryMusic);
        }
        else if (Params.Result == BattleResultsMenuParams.MatchResult.Lose)
        {
            AudioManager.PlayMusicOnce(defeatMusic);
        }
        else
        {
            //Just play something...
            AudioManager.PlayMusicOnce(defeatMusic);
        }

        return Observable.Just(delegate 
        {
            _Doors.clip = _Doors.GetClip("DoorsClose");
            _Doors.Play();
            AudioManager.PlaySFX(kAudioBlock_GateSlide, null, 1.0f);
        });
    }

	IObservable<Unit> ShowWinLoseText()
	{
        // Only these three results have keys, so any other result value makes the lookup below
        // throw.
        var matchResultToLocKey = new Dictionary<BattleResultsMenuParams.MatchResult, string>()
        {
            {BattleResultsMenuParams.MatchResult.Draw, "ResultsDraw"},
            {BattleResultsMenuParams.MatchResult.Lose, "ResultsDefeat"},
            {BattleResultsMenuParams.MatchResult.Win,  "ResultsVictory"}
        };

        return Observable.Just(delegate 
        {
            _winLoseTextContainer.SetActive(true);
            // The container must be assigned here, because this line uses it without the null
            // check Initialize applies.
            _winLoseText.text = LocalizationManager.Localize(matchResultToLocKey[Params.Result]);
            _winLoseText.gameObject.SetActive(true);

            // Play 'hit' sound
            AudioManager.PlaySFX(kAudioBlock_ResultText, null, 1.0f);
        });
	}

    /// <summary>
    /// The chain waits here until Params.battleRewards completes. If it emits more than once, the
    /// last emitted value is the one kept.
    /// </summary>
    IObservable<Unit> UpdateBattleRewards()
    {
        return Params
            .battleRewards
            .Do(
                (battleRewards) =>
                    {
                        _battleRewards = battleRewards;
                    })
            .AsUnitObservable();
    }

    /// <summary>
    /// Called through Observable.Lazy after rewards arrive. Zero medals writes "+0" straight away.
    /// Otherwise it waits, turns on the effect, shows the signed change and counts up or down over
    /// one second. MedalsCount itself is not changed here; ApplyChestRewards adds the medals later.
    /// </summary>
    IObservable<Unit> UpdateTrophies()
    {
        if (_battleRewards.medals == 0)
        {
            return Observable.Just(
                () =>
                {
                    if (_trophiesChange != null)
                    {
                        _trophiesChange.gameObject.SetActive(true);
                        _trophiesChange.text = "+0";
                    }

                    if (_trophiesCount.IsAlive())
                    {
                        _trophiesCount.text = MedalsManager.MedalsCount.ToString();
                    }
                });
        }

        // Captured by the closures below. The subscribe callback stores the tally sound's guid so
        // the terminate callback can cancel exactly that sound.
        var sfxGuid = Guid.Empty; // PlaySFX() will overwrite this Empty result  

        return Observable.Concat(
            Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(_standardWaitTime)),

            Observable.Just(
                () =>
                {
                    if (_trophiesEffect != null)
                    {
                        _trophiesEffect.SetActive(true);
                    }
                }),
            Observable.Delay(Observable.ReturnUnit(), TimeSpan.FromSeconds(_standardEaseTime / 2.0)),

            Observable.Just(
                () =>
                {
                    if (_trophiesChange != null)
                    {
                        _trophiesChange.gameObject.SetActive(true);
                        _trophiesChange.text = ValueWithSignPrefix(_battleRewards.medals);
                    }
                }),

            Observable.WhenAll(
                Observable.DoOnTerminate(
                    Observable.DoOnSubscribe(
                        Observable.Do(
                            Easing.ObservableEase(Easing.Function.Linear, 1.0f, () => { return MedalsManager.MedalsCount; }, () => { return Mathf.Max(0.0f, MedalsManager.MedalsCount + _battleRewards.medals); }),
                            (value) => 
                            {
                                _trophiesCount.text = ((int)value).ToString();
                            }),
                        () => 
                        {
                            // Resets the text to the starting count as the tally begins, so the
                            // first frame does not show a stale value.
                            _trophiesCount.text = MedalsManager.MedalsCount.ToString();
                            sfxGuid = AudioManager.PlaySFX(kAudioBlock_QuestTally, null, 1.0f); // Play 'quest tally' sound
                        }),
                    () =>
                    {
                        PlayTallyDoneAudio(sfxGuid);
                    })
                .AsUnitObservable()
        ));
    }

    /// <summary>
    /// True when there is a locked chest or any positive soft or hard currency. Hero rewards do not
    /// count.
    /// </summary>
    bool HasAnyNonHeroRewardToDisplay()
    {
        return !ObjectExtension.IsNull(_battleRewards.lockedChest)
            || _battleRewards.softCurrency > 0 || _battleRewards.hardCurrency > 0;
    }

    /// <summary>
    /// Runs after the front-end scene load in the chain. Medals are added and the medal level is
    /// read before and after. For example, if the level goes from 3 to 4, the quest manager and the
    /// front-end message queue are told about level 4. Chest tokens and the locked chest are passed
    /// on as they are.
    /// </summary>
    IObservable<Unit> ApplyChestRewards()
    {
        return Observable.Just(delegate 
        {
            var initialMedalsLevel = MedalsManager.MedalsLevel;
            MedalsManager.MedalsCount += _battleRewards.medals;
            var latestMedalsLevel = MedalsManager.MedalsLevel;
            if (latestMedalsLevel > initialMedalsLevel)
            {
                QuestManager.MedalLevelUp();
                FrontEndMessageManager.AddMedalLevelIncrement(latestMedalsLevel);
            }

            ChestTokensManager.AwardTokens(_battleRewards.chestTokens);
            LockedChestManager.AddLockedChest(_battleRewards.lockedChest);
        });
    }

    /// <summary>
    /// Runs last in the chain, after the continue step has completed, and credits both currencies
    /// even when an amount is zero.
    /// </summary>
    IObservable<Unit> ApplyCurrencyRewards()
    {
        return Observable.Just(
            () =>
            {
                CurrencyManager.CreditSoftCurrency(_battleRewards.softCurrency, CreditReason.BattleResult);
                CurrencyManager.CreditHardCurrency(_battleRewards.hardCurrency, CreditReason.BattleResult);
            });
    }

    IObservable<Unit> PlayVFX()
    {
        return Observable.ReturnUnit();
    }

    /// <summary>
    /// The glow is parented to the given transform and set to a local position of zero, so it sits
    /// at the parent's origin.
    /// </summary>
    void PlayVictoryGlow(Transform t, bool opponent)
    {
        GameObject prefab = _victoryGlowPlayerPrefab;
        if (opponent)
        {
            prefab = _victoryGlowOpponentPrefab;
        }

        var vfx = UnityObjectManager.Instantiate(prefab,
                             Vector3.zero,
                             Quaternion.identity,
                             t);
        vfx.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// _disposables is used without a null check, so this relies on Initialize having run.
    /// </summary>
    void OnDestroy()
    {
        _disposables.Dispose();

        if (_timeoutDisposable != null)
        {
            _timeoutDisposable.Dispose();
            _timeoutDisposable = null;
        }
    }

    void SetOptionalActive(Component component, bool active)
    {
        if (component != null)
        {
            component.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Serialized so each side's name and gate images can be assigned in the inspector. Any image
    /// may be null, and the gate helpers check for that.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public TextMeshProUGUI username;
        public Image leftGateIcon;
        public Image fortressIcon;
        public Image rightGateIcon;
    }

    /// <summary>
    /// Hides the three gate icons so ShowEarnedGates can reveal only the ones that were destroyed.
    /// </summary>
    void ShowEmptyGates(PlayerData playerData)
    {
        SetOptionalActive(playerData.leftGateIcon, false);
        SetOptionalActive(playerData.fortressIcon, false);
        SetOptionalActive(playerData.rightGateIcon, false);

    }

    /// <summary>
    /// Collects a bounce for each destroyed gate that has an icon and plays them in left, fortress,
    /// right order. For example, left and right destroyed gives two bounces. With none, Concat over
    /// an empty array completes at once.
    /// </summary>
    IObservable<Unit> ShowEarnedGates(PlayerData playerData, bool leftGate, bool fortress, bool rightGate, bool opponent)
    {
        var gateObservables = new List<IObservable<Unit>>();
        if(leftGate && playerData.leftGateIcon != null)
        {
            gateObservables.Add(BounceGateIcon(playerData.leftGateIcon, opponent));
        }

        if(fortress && playerData.fortressIcon != null)
        {
            gateObservables.Add(BounceGateIcon(playerData.fortressIcon, opponent));
        }

        if(rightGate && playerData.rightGateIcon != null)
        {
            gateObservables.Add(BounceGateIcon(playerData.rightGateIcon, opponent));
        }

        return UniRx.Observable.Concat(gateObservables.ToArray());
    }

    /// <summary>
    /// Popping is guarded so an empty menu stack is left alone.
    /// </summary>
    void RemoveBattleResultsMenu()
    {
        if (MenuStack.Count > 0)
        {
            MenuStack.PopMenu(false);
        }
    }

    /// <summary>
    /// Skips straight through when there is only a hero reward. The clicked flag is local to each
    /// call. With auto-battle on, the menu is popped at once instead of subscribing to the button.
    /// </summary>
    IObservable<Unit> ShowProceedButton()
    {
        if (!HasAnyNonHeroRewardToDisplay())
        {
            return Observable.ReturnUnit();
        }

        bool clicked = false;
        return Observable.Concat(
            Observable.Just(() => 
            {
                _proceedButton.gameObject.SetActive(true);

                EnableTouchInput();
                if (_autoBattle)
                {
                    RemoveBattleResultsMenu();
                    return;
                }

                _proceedButton.OnClickAsObservable().Subscribe(
                    () =>
                    {
                        _proceedButton.gameObject.SetActive(false);
                        clicked = true;
                        DisableTouchInput();
                    }).AddTo(_disposables);
            }),
            UpdateManager.WhenAsObservable( () => clicked)
        );
    }

    /// <summary>
    /// Shows the continue button, enables touches and waits until clicked becomes true. A click
    /// freezes the front-end main panel for half a second and pops this menu. Once decks, design
    /// data and audio report ready, it looks up the selected hero's faction front-end music path.
    /// </summary>
    IObservable<Unit> ShowContinueButton()
    {
        bool clicked = false;

        return Observable.Concat(
            Observable.Just(() => 
            {
                _continueButton.gameObject.SetActive(true);

                EnableTouchInput();

                if (_autoBattle)
                {
                    RemoveBattleResultsMenu();
                    return;
                }
            
                _continueButton
                    .OnClickAsObservable()
                    .Subscribe( () =>
                        {
                            clicked = true;
                            var provider = InstanceProvider.Get<IFrontEndGameState>();

                            // Without a front-end game state, the click only logs a warning, and
                            // this menu is not popped.
                            if (provider == null) {
                                Debug.LogWarning("FrontEndGameState is null");
                                return;
                            }

                            provider.FreezeMainPanelForAMoment(0.5f);

							RemoveBattleResultsMenu();

                            IDecksManager DecksManager = DecksManagersFactory.Create();

                            Observable.DoOnCompleted(
                                Observable.Merge(
                                    DecksManager.WhenReady(),
                                    FortressDataCache.WhenReady(),
                                    AudioManager.WhenReady()
                                )
                            ,
                            () =>
                            {
                                string currentHeroId = DecksManager.GetSelectedHero();
                                var currentHeroData = FortressDataCache.GetTable<HeroDataTable>().GetValue(currentHeroId);
                                var currentFaction = FortressDataCache.GetTable<FactionDataTable>().GetValue(currentHeroData.factionId);
                                var path = currentFaction.frontEndMusicClipPath;
                            })
                            .Subscribe()
                            .AddTo(_disposables);
                        });
            }),
            UpdateManager.WhenAsObservable( () => clicked)
        );
    }

    /// <summary>
    /// Both flags are always set together, re-enabling touches and touch updates.
    /// </summary>
    void EnableTouchInput()
    {
        this.TouchInput.disabled = false;
        this.TouchInput.TouchUpdateDisabled = false;
    }

    /// <summary>
    /// Sets both flags together, so no touch reaches the UI while steps are animating.
    /// </summary>
    void DisableTouchInput()
    {
        this.TouchInput.disabled = true;
        this.TouchInput.TouchUpdateDisabled = true;
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are removed unless the DEBUG_LOG
    /// symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }

    /// <summary>
    /// Called through Observable.Lazy. Shows the panel with its local scale set to zero and writes
    /// the soft currency amount.
    /// </summary>
    IObservable<Unit> ShowSoftCurrency()
    {
        return
            Observable.Just(delegate
            {
                _softCurrencyParent.SetActive(true);
                _softCurrencyParent.GetRectTransform().SetLocalScale(0.0f);
                _softCurrencyCount.text = _battleRewards.softCurrency.ToString();
            });
    }

    /// <summary>
    /// Same as ShowSoftCurrency, using the hard currency panel and amount.
    /// </summary>
    IObservable<Unit> ShowHardCurrency()
    {
        return
            Observable.Just(delegate
            {
                _hardCurrencyParent.SetActive(true);
                _hardCurrencyParent.GetRectTransform().SetLocalScale(0.0f);
                _hardCurrencyCount.text = _battleRewards.hardCurrency.ToString();
            });
    }

    /// <summary>
    /// Same pattern for the medals panel, writing the raw medal reward without a sign prefix.
    /// </summary>
    IObservable<Unit> ShowMedals()
    {
        return
            Observable.Just(delegate
            {
                _medalsParent.SetActive(true);
                _medalsParent.GetRectTransform().SetLocalScale(0.0f);
                _medalsCount.text = _battleRewards.medals.ToString();
            });
    }
}
