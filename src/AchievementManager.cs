/*
 * Tracks each achievement's progress count ("potential") and level, loaded from saved JSON once
 * several services report ready, and raises potentials in response to match, card, hero and
 * player-level events. Each local change is paired with a server request whose response is
 * ignored. An upgrade checks the level cap and the table's required amount, then awards XP and
 * hard currency and reports the matching social-platform achievement when the local user is
 * authenticated. Outcomes reach listeners through the approved and rejected observables. Every
 * subscription is held in one composite disposable that Dispose releases.
 */
using GameSparks.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;
using Debug = UnityEngine.Debug;

public class AchievementManager : IAchievementManager, IDisposable
{
    /// <summary>
    /// Every subscription and server request made here is added to this container, so Dispose tears
    /// them all down together.
    /// </summary>
    private readonly CompositeDisposable _disposables = new CompositeDisposable();
    /// <summary>
    /// Stays null until the readiness callback in OnInject deserializes saved data, so reads or
    /// event handlers that run before then throw a NullReferenceException.
    /// </summary>
    private AchievementManagerData _achievementManagerData;

    [Inject]
    private IBattleEventsManager BattleEventsManager;

    [Inject]
    private ICurrencyManager CurrencyManager;

    [Inject]
    private IDecksManager DecksManager;

    [Inject]
    private IFortressDataCache FortressDataCache;

    [Inject]
    private IGameSparksManager GameSparksManager;

    [Inject]
    private IPlayerLevelManager PlayerLevelManager;

    [Inject]
    private ISaveDataManager SaveDataManager;

    [Inject]
    private ISocialManager SocialManager;

    [Inject]
    private IQuestManager QuestManager;

    [Inject]
    private SmartConsole SmartConsole;

    /// <summary>
    /// Raised for a successful upgrade and also when a potential changes with forceUpdate set, so
    /// it can fire without any upgrade having happened.
    /// </summary>
    private event Action<string> _onUpgradeApproved;
    private event Action<string> _onUpgradeRejected;

    private AchievementDataTable AchievementDataTable
    {
        // Looked up from the cache on every access rather than stored.
        get { return FortressDataCache.GetTable<AchievementDataTable>(); }
    }

    /// <summary>
    /// Waits on the same dependencies OnInject waits on before loading saved data, but does not
    /// itself observe that load.
    /// </summary>
    public IObservable<Unit> WhenReady()
    {
        return Observable.WhenAll(SaveDataManager.WhenReady(),
                                  FortressDataCache.WhenReady(),
                                  GameSparksManager.WhenReady(),
                                  DecksManager.WhenReady(),
                                  PlayerLevelManager.WhenReady(),
                                  CurrencyManager.WhenReady());
    }

    public IObservable<string> ObserveUpgradeApproved()
    {
        // FromEvent attaches the subscriber's handler to the private event and detaches it when
        // the subscription is disposed.
        return Observable.FromEvent<string>(e => _onUpgradeApproved += e, e => _onUpgradeApproved -= e);
    }

    public IObservable<string> ObserveUpgradeRejected()
    {
        return Observable.FromEvent<string>(e => _onUpgradeRejected += e, e => _onUpgradeRejected -= e);
    }

    public int GetAchievementPotential(string achievementId)
    {
        // The indexer throws KeyNotFoundException for an id absent from the saved data.
        return _achievementManagerData.AchievementPotentials[achievementId];
    }

    public int GetAchievementLevel(string achievementId)
    {
        return _achievementManagerData.AchievementLevels[achievementId];
    }

    public bool CanUpgradeAchievement(string achievementId)
    {
        int level = _achievementManagerData.AchievementLevels[achievementId];
        // Level 5 is the cap, so levels 0 to 4 index amountRequired and that array needs at least
        // five entries.
        if (level >= 5)
        {
            return false;
        }

        int potential = _achievementManagerData.AchievementPotentials[achievementId];
        AchievementData achievementData = AchievementDataTable.GetValue(achievementId);
        // With level 2 and amountRequired {1, 5, 10, 20, 50}, the potential must reach 10.
        int amount = achievementData.amountRequired[level];

        if (potential < amount)
        {
            return false;
        }

        return true;
    }

    public void UpgradeAchievement(string achievementId)
    {
        // The server request goes out before the local checks, so it is sent even when the local
        // check rejects the upgrade.
        GameSparksManager.SendRequest("AchievementManager",
                                      "UpgradeAchievement",
                                      "achievementId", achievementId)
                         .Subscribe(response => {}).AddTo(_disposables);

        int level = _achievementManagerData.AchievementLevels[achievementId];
        if (level >= 5)
        {
            _onUpgradeRejected.SafeEvaluate(achievementId);
            return;
        }

        int potential = _achievementManagerData.AchievementPotentials[achievementId];
        AchievementData achievementData = AchievementDataTable.GetValue(achievementId);
        int amount = achievementData.amountRequired[level];

        // With a potential of 12 and an amount of 10 the upgrade is approved.
        if (potential >= amount)
        {
            int rewardXP = achievementData.rewardXP[level];
            int rewardHC = achievementData.rewardHC[level];

            PlayerLevelManager.AwardPlayerXp(rewardXP);
            CurrencyManager.CreditHardCurrency(rewardHC, CreditReason.Achievement);

            // Equals level + 1, since the level has not changed since it was read above.
            int nextLevel = (_achievementManagerData.AchievementLevels[achievementId]) + 1;

            // SingleLevel achievements spend the required amount, so a potential of 12 with an
            // amount of 10 drops to 2. Other accumulation types keep the running total and compare
            // it against the next threshold.
            if (achievementData.accumulationType == AchievementAccumulationType.SingleLevel)
            {
                _achievementManagerData.AchievementPotentials[achievementId] -= amount;
            }

            // The level is raised before the approved event fires, so listeners read the new
            // level.
            _achievementManagerData.AchievementLevels[achievementId] = nextLevel;

            _onUpgradeApproved.SafeEvaluate(achievementId);

            // Uses the pre-upgrade level as the index, so completing level 0 reports
            // googleAchievementIds[0].
            string googlePlayAchievementId = GetSocialAchievementId(achievementData, level);
            if (!string.IsNullOrEmpty(googlePlayAchievementId))
            {
                // Unauthenticated upgrades are not reported here; OnSocialAuthentication later
                // reports every completed level.
                if (Social.localUser.authenticated)
                {
                    // Always reports 100 percent; the callback result is ignored.
                    Social.ReportProgress(googlePlayAchievementId, 100, success =>
                    {
                    });
                }
            }
        }
        else
        {
            _onUpgradeRejected.SafeEvaluate(achievementId);
        }
    }

    /// <summary>
    /// Produces the integer code sent to the server. Any value not matched by a case falls back to
    /// 0, the same code as AchieveVictories.
    /// </summary>
    private int AchievementTypeToInt(AchievementType achievementType)
    {
        int type = 0;

        switch (achievementType)
        {
            case AchievementType.AchieveVictories:
                type = 0;
                break;
            case AchievementType.PlayMatches:
                type = 1;
                break;
            case AchievementType.CollectUniqueCards:
                type = 2;
                break;
            case AchievementType.LevelUpDeckCards:
                type = 3;
                break;
            case AchievementType.EarnPlayerLevels:
                type = 4;
                break;
            case AchievementType.LevelUpGuardiansToFive:
                type = 5;
                break;
        }

        return type;
    }

    /// <summary>
    /// Overwrites the potential of every saved achievement of the given type and sends the new
    /// value to the server. With forceUpdate set, it raises the approved event once per matching
    /// id.
    /// </summary>
    private void SetPotentials(AchievementType achievementType, int newPotential, bool forceUpdate)
    {
        GameSparksManager.SendRequest("AchievementManager",
                                      "SetPotentials",
                                      "achievementType", AchievementTypeToInt(achievementType),
                                      "newPotential", newPotential)
                         .Subscribe(response => {}).AddTo(_disposables);

        // The keys are copied to an array so the loop can write values without enumerating the
        // dictionary it modifies.
        string[] keys = _achievementManagerData.AchievementPotentials.Keys.ToArray();

        foreach (string key in keys)
        {
            // The type filter assumes every saved achievement id has an entry in the table.
            AchievementData achievementData = AchievementDataTable.GetValue(key);

            if (achievementData.achievementType != achievementType)
            {
                continue;
            }

            _achievementManagerData.AchievementPotentials[key] = newPotential;

            if (forceUpdate)
            {
                _onUpgradeApproved.SafeEvaluate(key);
            }
        }
    }

    /// <summary>
    /// Adds one to the potential of each saved achievement of the given type, for example from 4 to
    /// 5, and tells the server which type was increased.
    /// </summary>
    private void IncreasePotentials(AchievementType achievementType, bool forceUpdate)
    {
        GameSparksManager.SendRequest("AchievementManager",
                                      "IncreasePotentials",
                                      "achievementType", AchievementTypeToInt(achievementType))
                         .Subscribe(response => {}).AddTo(_disposables);

        string[] keys = _achievementManagerData.AchievementPotentials.Keys.ToArray();

        foreach (string key in keys)
        {
            AchievementData achievementData = AchievementDataTable.GetValue(key);

            if (achievementData.achievementType != achievementType)
            {
                continue;
            }

            _achievementManagerData.AchievementPotentials[key]++;

            if (forceUpdate)
            {
                _onUpgradeApproved.SafeEvaluate(key);
            }
        }
    }

    /// <summary>
    /// After a successful sign-in, re-reports every level already completed locally so the platform
    /// catches up with progress made while signed out.
    /// </summary>
    private void OnSocialAuthentication(bool success)
    {
        if (!success)
        {
            return;
        }

        Social.LoadAchievements(achievements =>
        {
            foreach (AchievementData achievementData in AchievementDataTable.Values)
            {
                int achievementLevel = GetAchievementLevel(achievementData.achievementId);
                // Levels below the current one are complete, so level 3 reports ids 0, 1 and 2.
                for (int level = 0; level < achievementLevel; level++)
                {
                    string googlePlayAchievementId = GetSocialAchievementId(achievementData, level);

                    if (string.IsNullOrEmpty(googlePlayAchievementId))
                    {
                        continue;
                    }

                    // When no loaded entry matches, achievement is null. Only entries that pass
                    // IsAlive and are already at 100 percent are skipped.
                    IAchievement achievement = achievements.FirstOrDefault(ch => ch.id == googlePlayAchievementId);
                    if (achievement.IsAlive() && achievement.percentCompleted >= 100)
                    {
                        continue;
                    }

                    Social.ReportProgress(googlePlayAchievementId,
                                          100,
                                          _ =>
                    {
                    });
                }
            }
        });
    }

    private string GetSocialAchievementId(AchievementData achievementData, int index)
    {
        // An index past the end of the array yields an empty string, which callers treat as having
        // no social achievement.
        if (index < achievementData.googleAchievementIds.Length)
        {
            return achievementData.googleAchievementIds[index];
        }

        return String.Empty;
    }

    /// <summary>
    /// Zenject calls this method after field injection, so every injected manager is available
    /// here.
    /// </summary>
    [Inject]
    private void OnInject()
    {
        // Saved data is loaded only after all six dependencies are ready.
        Observable.WhenAll(SaveDataManager.WhenReady(),
                           FortressDataCache.WhenReady(),
                           GameSparksManager.WhenReady(),
                           DecksManager.WhenReady(),
                           PlayerLevelManager.WhenReady(),
                           CurrencyManager.WhenReady())
        .Subscribe(_ =>
        {
            string achievementManagerDataString = SaveDataManager.GetJSON("AchievementManagerData");
            // Replaces the whole data object with the JSON stored under this key.
            _achievementManagerData = JsonConvert.DeserializeObject<AchievementManagerData>(achievementManagerDataString);

            // Sign-in runs after the load because OnSocialAuthentication reads achievement levels.
            if (SocialManager.UsingAnyService)
            {
                SocialManager.Authenticate().Subscribe(OnSocialAuthentication).AddTo(_disposables);
            }
        }).AddTo(_disposables);

        // Match events raise potentials without forcing an approved event, unlike the card, hero
        // and player-level events below.
        BattleEventsManager.ObserveAnyMultiplayerMatchEnded()
                           .Subscribe(_ => 
        {
            IncreasePotentials(AchievementType.PlayMatches, false);
        }).AddTo(_disposables);

        BattleEventsManager.ObserveAnyMultiplayerMatchWon()
                           .Subscribe(_ => 
        {
            IncreasePotentials(AchievementType.AchieveVictories, false);
        }).AddTo(_disposables);

        DecksManager.ObserveCardUnlocked()
                    .Subscribe(cardId => 
        {
            // The set stops a card from counting twice toward unique-card potential, and the
            // server is told only about newly added ids.
            if (!_achievementManagerData.CollectedCardIds.Contains(cardId))
            {
                _achievementManagerData.CollectedCardIds.Add(cardId);
                IncreasePotentials(AchievementType.CollectUniqueCards, true);

                GameSparksManager.SendRequest("AchievementManager",
                                              "AddCollectedCardId",
                                              "cardId", cardId)
                                 .Subscribe(response => {}).AddTo(_disposables);
            }
        }).AddTo(_disposables);

        DecksManager.ObserveAnyCardUpgraded()
                    .Subscribe(cardId => 
        {
            IncreasePotentials(AchievementType.LevelUpDeckCards, true);
        }).AddTo(_disposables);

        PlayerLevelManager.ObserveLevelUpPlayer()
                          .Subscribe(_ => 
        {
            IncreasePotentials(AchievementType.EarnPlayerLevels, true);
        }).AddTo(_disposables);

        DecksManager.ObserveHeroUpgradedToFourOrHigher()
                    .Subscribe(cardId =>
        {
            // Each hero card id counts only once, tracked in LevelFiveHeroCardIds.
            if (!_achievementManagerData.LevelFiveHeroCardIds.Contains(cardId))
            {
                _achievementManagerData.LevelFiveHeroCardIds.Add(cardId);
                IncreasePotentials(AchievementType.LevelUpGuardiansToFive, true);

                GameSparksManager.SendRequest("AchievementManager",
                                              "AddLevelFiveHeroCardId",
                                              "cardId", cardId)
                                 .Subscribe(response => { }).AddTo(_disposables);
            }
        }).AddTo(_disposables);

        // This console command grants exactly the XP reported as needed for the next level, both
        // locally and on the server.
        SmartConsole.ObserveCommand("cheat.levelUpPlayer")
                    .Subscribe(_ =>
        {
            int currentLevel = PlayerLevelManager.Level.Value;
            int xpToNextLevel = PlayerLevelManager.GetXPToNextLevel(currentLevel);

            // A negative result is ignored and nothing is awarded.
            if (xpToNextLevel >= 0)
            {
                PlayerLevelManager.AwardPlayerXp(xpToNextLevel);

                GameSparksManager.SendRequest("PlayerLevelManager",
                                              "CheatAwardPlayerXp",
                                              "amount", xpToNextLevel)
                                 .Subscribe(response => { }).AddTo(_disposables);
            }
        }).AddTo(_disposables);
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_LOG is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    private void DebugLog(string method, object msg)
    {
        Debug.Log(String.Format("AchievementManager.{0}: {1}", method, msg));
    }

    /// <summary>
    /// Shape of the saved JSON. Both dictionaries are keyed by achievement id.
    /// </summary>
    [Serializable]
    public class AchievementManagerData
    {
        /// <summary>
        /// Progress counts that are compared against amountRequired for the current level.
        /// </summary>
        public Dictionary<string, int> AchievementPotentials;
        public Dictionary<string, int> AchievementLevels;
        public HashSet<string> CollectedCardIds;
        public HashSet<string> LevelFiveHeroCardIds;
    }
}
