/*
 * Buffers front-end notifications and shows them one at a time when no menu or popup is open.
 * These cover medal level-ups, quest progress and completions, chest openings, and changes in
 * currency, XP and level. Value changes arrive through reactive properties, while other code
 * queues medals, quests and chests through the Add methods; everything lands in one Pending
 * object. Each update frame flushes at most one item in a fixed priority order, and most steps
 * start a one-second suppression window. Currency, XP and level changes reach subscribers of the
 * Observe methods only when their turn comes in that order.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// Carries previous and current XP and level in one event. The four-argument constructor takes them
/// in that order.
/// </summary>
public class Change_XPOrLevel
{
    public int PreviousXP { get; set; }
    public int CurrentXP { get; set;}
    public int PreviousLevel { get; set; }
    public int CurrentLevel { get; set; }

    public Change_XPOrLevel() { }

    public Change_XPOrLevel(int px, int cx, int pl, int cl)
    {
        this.PreviousXP = px;
        this.CurrentXP = cx;
        this.PreviousLevel = pl;
        this.CurrentLevel = cl;
    }
}

public class FrontEndMessageManager : IFrontEndMessageManager
{
    [Inject(Id = "PopupStack")] private IMenuStack PopupStack;
    [Inject] private IInstanceProvider InstanceProvider;
    [Inject] private IMenuStack MenuStack;
    [Inject] private IPlayerLevelManager PlayerLevelManager;
    [Inject] private IQuestManager QuestManager;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IKochavaManager KochavaManager;
    [Inject] private IUpdateManager UpdateManager;
    [Inject] private ITutorialStepManager TutorialStepManager;
    [Inject] private IGameSparksManager GameSparksManager;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IMedalsManager MedalsManager;

    /// <summary>
    /// Buffer of changes not yet shown. A value pair counts as pending while its current value
    /// differs from its previous one. Lists and the dictionary count while non-empty. Clearing a
    /// pair zeroes both values, so they compare equal again: previous 100 and current 150 is
    /// pending, and after ClearSoftCurrency both are 0 and it is not.
    /// </summary>
    private class Pending
    {
        public int previousSoftCurrency;
        public int softCurrency;

        public int previousHardCurrency;
        public int hardCurrency;

        public int previousPlayerXP;
        public int playerXP;

        public int previousPlayerLevel;
        public int playerLevel;

        public List<int> medalLevelIncrements = new List<int>();

        public Dictionary<string, QuestProgressChange> progressedQuests = new Dictionary<string, QuestProgressChange>();
        public List<string> completedQuests = new List<string>();

        /// <summary>
        /// Each tuple holds the chest ID, the observable of the open result, and the forced level
        /// text, in that order. OnUpdate takes them from the front.
        /// </summary>
        public List<Tuple<string, IObservable<OpenChest>, string>> openChests = new List<Tuple<string, IObservable<OpenChest>, string>>();

        public bool Empty { get { return !HasPending; } }

        public bool HasPending
        {
            get
            {
                return HasSoftCurrency ||
                HasHardCurrency ||
                HasPlayerXP ||
                HasPlayerLevel ||
                HasMedalLevelIncrements ||
                HasProgressedQuests ||
                HasCompletedQuests ||
                HasOpenChests;
            }
        }

        public bool HasMedalLevelIncrements { get { return medalLevelIncrements.Count > 0; } }

        public bool HasSoftCurrency { get { return softCurrency != previousSoftCurrency; } }

        public bool HasHardCurrency { get { return hardCurrency != previousHardCurrency; } }

        public bool HasPlayerXP { get { return playerXP != previousPlayerXP; } }

        public bool HasPlayerLevel { get { return playerLevel != previousPlayerLevel; } }

        public bool HasProgressedQuests { get { return progressedQuests.Count > 0; } }

        public bool HasCompletedQuests { get { return completedQuests.Count > 0; } }

        public bool HasOpenChests { get { return openChests.Count > 0; } }

        public void ClearMedalLevelIncrements()
        {
            medalLevelIncrements.Clear();
        }

        public void ClearSoftCurrency()
        {
            previousSoftCurrency = 0;
            softCurrency = 0;
        }

        public void ClearHardCurrency()
        {
            previousHardCurrency = 0;
            hardCurrency = 0;
        }

        public void ClearPlayerXP()
        {
            previousPlayerXP = 0;
            playerXP = 0;
        }

        public void ClearPlayerLevel()
        {
            previousPlayerLevel = 0;
            playerLevel = 0;
        }

        public void ClearProgressedQuests()
        {
            progressedQuests.Clear();
        }
    }

    /// <summary>
    /// Each Observe method wraps one private event. Subscribing adds a handler and disposing
    /// removes it. Values are emitted only when OnUpdate flushes the matching pending change, so
    /// changes made before subscribing are not replayed.
    /// </summary>
    public IObservable<Change<int>> ObserveSoftCurrencyChange()
    {
        return Observable.FromEvent<Change<int>>(
           action => _onSoftCurrencyChanged += action,
           action => _onSoftCurrencyChanged -= action);
    }

    public IObservable<Change<int>> ObserveHardCurrencyChange()
    {
        return Observable.FromEvent<Change<int>>(
            action => _onHardCurrencyChanged += action,
            action => _onHardCurrencyChanged -= action);
    }

    public IObservable<Change<int>> ObservePlayerXPChange()
    {
        return Observable.FromEvent<Change<int>>(
            action => _onPlayerXPChanged += action,
            action => _onPlayerXPChanged -= action);
    }

    public IObservable<Change<int>> ObservePlayerLevelChange()
    {
        return Observable.FromEvent<Change<int>>(
            action => _onPlayerLevelChanged += action,
            action => _onPlayerLevelChanged -= action);
    }

    public IObservable<Change_XPOrLevel> ObservePlayerXPOrLevelChange()
    {
        return Observable.FromEvent<Change_XPOrLevel>(
            action => _onPlayerXPOrLevelChanged += action,
            action => _onPlayerXPOrLevelChanged -= action);
    }

    /// <summary>
    /// Several level-ups can be queued, but OnUpdate shows only the first and then clears the whole
    /// list.
    /// </summary>
    public void AddMedalLevelIncrement(int newLevel)
    {
        _pending.medalLevelIncrements.Add(newLevel);
    }

    /// <summary>
    /// Completions are popped from the end, so the most recently added quest is shown first.
    /// </summary>
    public void AddQuestCompletion(string questId)
    {
        _pending.completedQuests.Add(questId);
    }

    /// <summary>
    /// forcedLevelText defaults to an empty string and is passed unchanged to the chest open menu.
    /// </summary>
    public void AddOpenChest(string chestId, IObservable<OpenChest> openChest, string forcedLevelText = "")
    {
        _pending.openChests.Add(new Tuple<string, IObservable<OpenChest>, string>(chestId, openChest, forcedLevelText));
    }

    public bool HasPending{ get { return _pending.HasPending; } }

    private CompositeDisposable _disposables = new CompositeDisposable();

    private Pending _pending = new Pending();

    private event Action<Change<int>> _onSoftCurrencyChanged;
    private event Action<Change<int>> _onHardCurrencyChanged;
    private event Action<Change<int>> _onPlayerXPChanged;
    private event Action<Change<int>> _onPlayerLevelChanged;

    private event Action<Change_XPOrLevel> _onPlayerXPOrLevelChanged;

    /// <summary>
    /// A time in Time.realtimeSinceStartup; OnUpdate does nothing before it. Most flush steps and
    /// PushNameMenu set it to now plus one second.
    /// </summary>
    private float _pendingSuppressionEndTime;

    /// <summary>
    /// The last value seen from each source. Handlers compare each incoming value with these
    /// fields, and the stored value becomes the "previous" side of the next pending pair.
    /// </summary>
    private int _previousSoftCurrency;
    private int _previousHardCurrency;
    private int _previousPlayerXP;
    private int _previousPlayerLevel;

    public void Dispose()
    {
        _disposables.Dispose();
    }

    /// <summary>
    /// Registers with the instance provider immediately. Value subscriptions wait until the
    /// currency, quest and level managers are ready and KochavaManager.IsReady becomes true.
    /// Baselines are read before subscribing, so the current value each reactive property emits on
    /// subscribe equals its baseline and queues nothing.
    /// </summary>
    [Inject]
    private void OnInject(ICurrencyManager CurrencyManager, IUpdateManager UpdateManager)
    {
        _pendingSuppressionEndTime = 0f;

        Debug.Log("FrontEndMessageManager injected");

        InstanceProvider.Register<IFrontEndMessageManager>(this).AddTo(_disposables);

        Observable.WhenAll(
            CurrencyManager.WhenReady(),
            QuestManager.WhenReady(),
            PlayerLevelManager.WhenReady(),
            UpdateManager.WhenAsObservable(() => KochavaManager.IsReady))
            .Subscribe(_ =>
                {
                    Debug.Log("FrontEndMessageManager Ready");

                    _previousSoftCurrency = CurrencyManager.SoftCurrency.Value;
                    _previousHardCurrency = CurrencyManager.HardCurrency.Value;
                    _previousPlayerXP = PlayerLevelManager.XP.Value;
                    _previousPlayerLevel = PlayerLevelManager.Level.Value;

                    CurrencyManager.SoftCurrency.Subscribe(OnSoftCurrencyChanged).AddTo(_disposables);
                    CurrencyManager.HardCurrency.Subscribe(OnHardCurrencyChanged).AddTo(_disposables);
                    PlayerLevelManager.XP.Subscribe(OnPlayerXPChanged).AddTo(_disposables);
                    PlayerLevelManager.Level.Subscribe(OnPlayerLevelChanged).AddTo(_disposables);

                    UpdateManager.UpdateAsObservable().Subscribe(OnUpdate).AddTo(_disposables);
                }).AddTo(_disposables);
    }

    private void OnUpdate()
    {
        if (Time.realtimeSinceStartup < _pendingSuppressionEndTime)
        {
            return;
        }

        // The name prompt comes first. It appears once the tutorial is done and the display name
        // is missing or shorter than three characters. The front end must exist, and both stacks
        // must be empty and neither pushing nor popping. After the push MenuStack is no longer
        // empty, so it is not pushed again on the next frame.
        if (TutorialStepManager.TutorialDone
            && (string.IsNullOrEmpty(GameSparksManager.DisplayName) || GameSparksManager.DisplayName.Length < 3)
            && FrontEndGameState.Exists
            && MenuStack.Count == 0
            && !MenuStack.Pushing && !MenuStack.Popping
            && PopupStack.Count == 0
            && !PopupStack.Pushing && !PopupStack.Popping)
        {
            PushNameMenu();
            return;
        }

        // Pending items are flushed only with both stacks empty; pushing or popping is not checked
        // here. Priority order is medals, progressed quests, completed quests, chests, soft
        // currency, hard currency, XP, then level.
        if (!_pending.Empty && FrontEndGameState.Exists && MenuStack.Count == 0 && PopupStack.Count == 0)
        {
            if (_pending.HasMedalLevelIncrements)
            {
                var newMedalLevel = _pending.medalLevelIncrements[0];

                var newMedalLevelKey = MedalsManager.DescriptionKeyForMedalLevel(newMedalLevel);

                var newMedalLevelDescription = LocalizationManager.Localize(newMedalLevelKey);
                // Keeps only the text before the first period: "Rank two. More text" becomes "Rank
                // two". With no period the full text is kept.
                var periodIndex = newMedalLevelDescription.IndexOf('.');
                if (periodIndex >= 0)
                {
                    newMedalLevelDescription = newMedalLevelDescription.Substring(0, periodIndex);
                }

                var title = LocalizationManager.Localize("medal_level_up_title");
                var subtitle = LocalizationManager.Localize("medal_level_up_subtitle", newMedalLevelDescription);

                var questCompletionParams = new QuestCompletionPopupController.QuestCompletionParams
                {
                    Title = title,
                    SubTitle = subtitle,
                    Comcond = CompleteConditionType.PlayerMedal,

                    ChestId = null,
                    WeaponId = null,

                    HcCount = 0,
                    ScCount = 0,
                    XpCount = 0,

                    IsMedalIncrement = true
                };

                PopupStack.PushMenu("Popups/QuestCompletionPopup", questCompletionParams, true);

                // Unlike the other popup and menu branches, this one sets no suppression time, so
                // the next item can flush on the next frame once the popup stack is empty.
                _pending.ClearMedalLevelIncrements();
            }
            else if (_pending.HasProgressedQuests)
            {
                _pendingSuppressionEndTime = Time.realtimeSinceStartup + 1f;

                // Works on a copy so the buffered dictionary can be cleared afterwards. Each
                // completed quest is added or overwritten with both values set to its
                // amountToComplete, for example 5 and 5. completedQuests is not cleared here, so
                // the completion popups still follow later.
                var quests = new Dictionary<string, QuestProgressChange>(_pending.progressedQuests);

                foreach(var questId in _pending.completedQuests)
                {
                    var quest = FortressDataCache.GetTable<QuestDataTable>().GetValue(questId);

                    var amountToComplete = quest.amountToComplete;

                    quests[questId] = new QuestProgressChange(amountToComplete, amountToComplete);
                }

                MenuStack.PushMenu("Menus/QuestProgressMenu", new QuestProgressMenuController.Parameters { Progress = quests }, false);

                _pending.ClearProgressedQuests();
            }
            else if (_pending.HasCompletedQuests)
            {
                _pendingSuppressionEndTime = Time.realtimeSinceStartup + 1f;

                // Takes the last entry, so completions appear in reverse order of addition, one
                // per suppression window.
                var questId = _pending.completedQuests[_pending.completedQuests.Count - 1];
                _pending.completedQuests.RemoveAt(_pending.completedQuests.Count - 1);

                var questData = FortressDataCache.GetTable<QuestDataTable>().GetValue(questId);
                var rewardData = questData.rewards;
                var title = string.Empty;
                var subtitle = string.Empty;

                title = LocalizationManager.Localize("questCompletion_completed");
                // Daily and event quests use their own localized title as the subtitle. Other
                // types get the generic rewards header.
                if (questData.questType == QuestType.Daily || questData.questType == QuestType.Event)
                {
                    subtitle = LocalizationManager.Localize(questData.titleLocKey);
                }
                else
                {
                    subtitle = LocalizationManager.Localize("questCompletion_rewardsHeader");
                }

                var questCompletionParams = new QuestCompletionPopupController.QuestCompletionParams
                {
                    Title = title,
                    SubTitle = subtitle,
                    Comcond = questData.completeType,

                    ChestId = rewardData.chest,
                    WeaponId = rewardData.weapon,

                    HcCount = rewardData.hardCurrency,
                    ScCount = rewardData.softCurrency,
                    XpCount = rewardData.playerXP
                };

                PopupStack.PushMenu("Popups/QuestCompletionPopup", questCompletionParams, true);
            }
            else if (_pending.HasOpenChests)
            {
                _pendingSuppressionEndTime = Time.realtimeSinceStartup + 1f;

                var tuple = _pending.openChests[0];
                _pending.openChests.RemoveAt(0);

                var userChestId = tuple.Item1;
                var openChestObservable = tuple.Item2;
                var forcedLevelText = tuple.Item3;

                // The main panel is enabled through the registered front-end state before the
                // chest open menu is pushed.
                InstanceProvider.RunUsing<IFrontEndGameState>(frontEndGameState =>
                    {
                        frontEndGameState.EnableMainPanel(true, 0.5f);
                    });

                MenuStack.PushMenu("Menus/ChestOpenMenu", new ChestOpenController.ChestOpenControllerParams
                    {
                        chestId = userChestId,
                        chestOpenObservable = openChestObservable,
                        forcedLevelText = forcedLevelText
                    }, true);
            }
            else if (_pending.HasSoftCurrency)
            {
                // Publishes the buffered pair, then clears it. Repeated changes between flushes
                // keep only the last step: 100 to 150 to 200 is reported as 150 to 200, because
                // each handler call overwrites both sides of the pair.
                _onSoftCurrencyChanged.SafeEvaluate(new Change<int>(_pending.previousSoftCurrency, _pending.softCurrency));
                _pending.ClearSoftCurrency();
            }
            else if (_pending.HasHardCurrency)
            {
                _onHardCurrencyChanged.SafeEvaluate(new Change<int>(_pending.previousHardCurrency, _pending.hardCurrency));
                _pending.ClearHardCurrency();
            }
            else if (_pending.HasPlayerXP)
            {
                _onPlayerXPChanged.SafeEvaluate(new Change<int>(_pending.previousPlayerXP, _pending.playerXP));
                // An XP change also reports level values, taken from the unflushed level pair if
                // there is one, otherwise from the current level.
                _onPlayerXPOrLevelChanged.SafeEvaluate(new Change_XPOrLevel(_pending.previousPlayerXP, _pending.playerXP,
                                                                        _pending.HasPlayerLevel ? _pending.previousPlayerLevel : _previousPlayerLevel,
                                                                        _pending.HasPlayerLevel ? _pending.playerLevel : _previousPlayerLevel));
                _pending.ClearPlayerXP();
            }
            else if (_pending.HasPlayerLevel)
            {
                _onPlayerLevelChanged.SafeEvaluate(new Change<int>(_pending.previousPlayerLevel, _pending.playerLevel));
                // A level-only change reports XP as unchanged, with both XP values set to the last
                // seen XP.
                _onPlayerXPOrLevelChanged.SafeEvaluate(new Change_XPOrLevel(_previousPlayerXP, _previousPlayerXP,
                                                                            _pending.previousPlayerLevel, _pending.playerLevel));
                _pending.ClearPlayerLevel();
            }
        }
    }

    private void OnSoftCurrencyChanged(int softCurrency)
    {
        // Equal values are ignored. Otherwise the old baseline becomes the pending previous value
        // and the new value becomes both the pending current value and the new baseline. For
        // example, baseline 10 and an incoming 12 gives pending 10 to 12 and baseline 12.
        if (softCurrency != _previousSoftCurrency)
        {
            _pending.previousSoftCurrency = _previousSoftCurrency;
            _pending.softCurrency = softCurrency;
            _previousSoftCurrency = softCurrency;
        }
    }

    private void OnHardCurrencyChanged(int hardCurrency)
    {
        if (hardCurrency != _previousHardCurrency)
        {
            _pending.previousHardCurrency = _previousHardCurrency;
            _pending.hardCurrency = hardCurrency;
            _previousHardCurrency = hardCurrency;
        }
    }

    private void OnPlayerXPChanged(int playerXP)
    {
        if (playerXP != _previousPlayerXP)
        {
            _pending.previousPlayerXP = _previousPlayerXP;
            _pending.playerXP = playerXP;
            _previousPlayerXP = playerXP;
        }
    }

    private void OnPlayerLevelChanged(int playerLevel)
    {
        if (playerLevel != _previousPlayerLevel)
        {
            _pending.previousPlayerLevel = _previousPlayerLevel;
            _pending.playerLevel = playerLevel;
            _previousPlayerLevel = playerLevel;
        }
    }

    /// <summary>
    /// Logs an error only when more than three progressions are already pending. It does not record
    /// anything in _pending.
    /// </summary>
    private void OnQuestProgressChanged(int questIndex, int previousProgress, int progress)
    {
        if (_pending.progressedQuests.Count > 3)
        {
            Debug.LogError("Progressed quest at index: " + questIndex + " when there are already three pending Quest Progressions");
            return;
        }
    }

    /// <summary>
    /// Other code can also call this to show the name prompt. It starts the one-second suppression
    /// window and pushes the menu with no parameters.
    /// </summary>
    public void PushNameMenu()
    {
        _pendingSuppressionEndTime = Time.realtimeSinceStartup + 1f;
        MenuStack.PushMenu("Menus/PromptNameMenu", null, true);
    }
}
