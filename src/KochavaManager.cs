using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine.Purchasing;
using Zenject;
using UnityEngine;

public class KochavaManager : IKochavaManager, IDisposable
{
    public bool IsReady
    {
        get { return _isReady; }
        private set { _isReady = value; }
    }

    [Inject] CurrentMatchParameters CurrentMatchParameters;
    [Inject] IAuthentication Authentication;
    [Inject] IBattleMatchCoordinator BattleMatchCoordinator;
    [Inject] ICurrencyManager CurrencyManager;
    [Inject] IGameIAPManager GameIAPManager;
    [Inject] IGameSparksManager GameSparksManager;
    [Inject] IPlayerLevelManager PlayerLevelManager;
    [Inject] IStoreManager StoreManager;
    [Inject] ITutorialStepManager TutorialStepManager;
    [Inject] IUpdateManager UpdateManager;

    static Dictionary<TutorialTriggerCondition, string> kTutorialTriggerToKochavaEvent = new Dictionary<TutorialTriggerCondition, string>()
    {
        { TutorialTriggerCondition.CoreDestroyed, "Tutorial Stage 1 Complete" },
        { TutorialTriggerCondition.MatchWon, "Tutorial Stage 3 Complete" }
    };

    static Dictionary<TutorialCommandType, string> kTutorialCommandToKochavaEvent = new Dictionary<TutorialCommandType, string>()
    {
        { TutorialCommandType.PrepareMatch2, "Tutorial Stage 2 Complete" }
    };

    static Dictionary<CreditReason, string> kCreditReasonToFreeOrPaid = new Dictionary<CreditReason, string>()
    {
        { CreditReason.Achievement, "Free" },
        { CreditReason.EventReward, "Free" },
        { CreditReason.AdReward, "Free" },
        { CreditReason.BattleResult, "Free" },
        { CreditReason.LockedChest, "Free" },
        { CreditReason.MedalsChest, "Free" },
        { CreditReason.QuestReward, "Free" },
        { CreditReason.StorePurchase, "Paid" },
        { CreditReason.LeagueEntryFee, "Free" }
    };

    static Dictionary<CurrencyType, string> kCurrencyTypeToName = new Dictionary<CurrencyType, string>()
    {
        { CurrencyType.HardCurrency, "HC" },
        { CurrencyType.SoftCurrency, "SC" },
    };

    const string kAppGuid_iOS = "YOUR_KOCHAVA_IOS_APP_GUID";
    const string kAppGuid_Android = "YOUR_KOCHAVA_ANDROID_APP_GUID";
    const string kAppGuid_Editor = "YOUR_KOCHAVA_IOS_APP_GUID";

#if UNITY_IOS
    const string kAppGuid = kAppGuid_iOS;
#elif UNITY_ANDROID
    const string kAppGuid = kAppGuid_Android;
#else
    const string kAppGuid = kAppGuid_Editor;
#endif
    
#if DEBUG_LOG
    const Kochava.DebugLogLevel kLogLevel = Kochava.DebugLogLevel.All;
#else
    const Kochava.DebugLogLevel kLogLevel = Kochava.DebugLogLevel.Basic;
#endif

    CompositeDisposable _disposables = new CompositeDisposable();
    bool _isReady;

    [Inject]
    void OnInject()
    {
        IsReady = false;
        Debug.Log("KochavaManager injected");
        if (!Kochava.IsInitialized())
        {
            Kochava.Tracker.Config.SetAppGuid(kAppGuid);
            Kochava.Tracker.Config.SetLogLevel(kLogLevel);
            Kochava.Tracker.Initialize();
        }
        WhenReadyToSend()
            .Subscribe(_ =>
            {
                BattleMatchCoordinator.ObserveBattleMatchStatus()
                    .Subscribe(HandleBattleMatchStatus)
                    .AddTo(_disposables);
                CurrencyManager.ObserveCredit()
                    .Subscribe(HandleCurrencyCredit)
                    .AddTo(_disposables);
                GameIAPManager.ObservePurchase()
                    .Subscribe(HandleGameIAPPurchase)
                    .AddTo(_disposables);
                GameSparksManager.ObserveNewPlayer()
                    .Subscribe(HandleNewPlayer)
                    .AddTo(_disposables);
                PlayerLevelManager.ObserveLevelUpPlayer()
                    .Subscribe(HandlePlayerLevelUp)
                    .AddTo(_disposables);
                TutorialStepManager.ObserveStepComplete()
                    .Subscribe(HandleTutorialStepComplete)
                    .AddTo(_disposables);
                Debug.Log("KochavaManager Ready");
                IsReady = true;
            }).AddTo(_disposables);

    }

    void SendEvent(Kochava.Event kochavaEvent)
    {
        WhenReadyToSend()
            .Subscribe(_ => {
                 AddSharedParametersToEvent(kochavaEvent);
                Kochava.Tracker.SendEvent(kochavaEvent);
            }).AddTo(_disposables);
    }

    void SendCustomEvent(string eventName, params object[] dataParams)
    {
        SendCustomEvent(eventName, ArrayToEventData(dataParams));
    }

    void SendCustomEvent(string eventName, Dictionary<string, object> eventData = null)
    {
        var kEvent = new Kochava.Event(eventName);
        if (eventData.IsAlive())
        {
            var dict = kEvent.getDictionary();
            foreach (var kvp in eventData)
            {
                dict.Add(kvp.Key, kvp.Value);
            }
        }
        SendEvent(kEvent);
    }

    Kochava.Event AddSharedParametersToEvent(Kochava.Event kochavaEvent)
    {
        kochavaEvent.level = (PlayerLevelManager.Level.Value + 1).ToString();
        kochavaEvent.userId = Authentication.UserId;
        kochavaEvent.getDictionary().Add("clientVersion", this.GetType().Assembly.GetName().Version.ToString());
        return kochavaEvent;
    }

    void HandleBattleMatchStatus(BattleMatchStatus status)
    {
        if (status.IsNull()) { return; }
        if (CurrentMatchParameters.IsValid && CurrentMatchParameters.SinglePlayer) { return; }
        var eventName = string.Format("matchStatus.{0}", status.Stage);
        SendCustomEvent(eventName, "isHost", status.IsHost);
    }

    void HandleCurrencyCredit(CreditData creditData)
    {
        if (creditData.IsNull() || creditData.Amount == 0) { return; }
        var eventName = string.Format("{0} Obtained - {1}", kCurrencyTypeToName[creditData.CurrencyType], kCreditReasonToFreeOrPaid[creditData.CreditReason]);
        SendCustomEvent(eventName, "amount", creditData.Amount.ToString("G"), "reason", creditData.CreditReason.ToString("G"));
    }

    void HandleNewPlayer()
    {
        SendCustomEvent("tutorial.stepComplete", "step", "step_newAccount");
    }

    void HandleTutorialStepComplete(TutorialStepData stepData)
    {
        if (stepData.IsNull()) { return; }
        SendCustomEvent("tutorial.stepComplete", "step", stepData.id);
        Kochava.Event tutorialComplete = TryGetTutorialStageComplete(stepData);
        if (tutorialComplete.IsAlive()) { SendEvent(tutorialComplete); }
    }

    Kochava.Event TryGetTutorialStageComplete(TutorialStepData stepData)
    {
        string eventName = TryGetKochavaEventFromTutorialTrigger(stepData);
        if (string.IsNullOrEmpty(eventName)) { eventName = TryGetKochavaEventFromCommands(stepData); }
        if (string.IsNullOrEmpty(eventName)) { return null; }
        return new Kochava.Event(eventName);
    }

    string TryGetKochavaEventFromTutorialTrigger(TutorialStepData stepData)
    {
        if (!stepData.nextCondition.HasValue) { return string.Empty; }
        var tutorialTrigger = stepData.nextCondition.Value;
        return kTutorialTriggerToKochavaEvent.TryGetValue(tutorialTrigger);
    }

    string TryGetKochavaEventFromCommands(TutorialStepData stepData)
    {
        if (stepData.commands.IsNull() || stepData.commands.Length==0) { return string.Empty; }
        foreach (var command in stepData.commands)
        {
            var eventName = kTutorialCommandToKochavaEvent.TryGetValue(command.commandType);
            if (!string.IsNullOrEmpty(eventName)) { return eventName; }
        }
        return string.Empty;
    }

    void HandleGameIAPPurchase(PurchaseEventArgs purchaseEventArgs)
    {
        var kEvent = new Kochava.Event(Kochava.EventType.Purchase);
        var product = purchaseEventArgs.purchasedProduct;
        var productMetadata = product.metadata;
        kEvent.price = (float)productMetadata.localizedPrice;
        kEvent.currency = productMetadata.isoCurrencyCode;
        kEvent.name = product.definition.id;

        string receipt = GameIAPUtility.GetGooglePlayReceipt(purchaseEventArgs);
        string signature = GameIAPUtility.GetGooglePlaySignature(purchaseEventArgs);
        kEvent.setReceiptFromGooglePlayStore(receipt, signature);

        SendEvent(kEvent);
    }

    IObservable<Unit> WhenInitialized()
    {
        return UpdateManager.WhenAsObservable(Kochava.IsInitialized);
    }

    void HandlePlayerLevelUp()
    {
        SendCustomEvent("Player Level Up - " + (PlayerLevelManager.Level.Value + 1));
    }

    Dictionary<string, object> ArrayToEventData(object[] dataParams)
    {
        Dictionary<string, object> eventData = null;
        if (dataParams!= null && dataParams.Length > 0)
        {
            if (dataParams.Length == 1 && dataParams[0] != null && dataParams[0].GetType() == typeof(Dictionary<string, object>))
            {
                eventData = dataParams[0] as Dictionary<string, object>;
            }
            else if (dataParams.Length % 2 != 0)
            {
                Debug.LogError("Invalid number of dataParams: " + dataParams.Length);
            }
            else
            {
                eventData = new Dictionary<string, object>();
                for (int i = 0; i < dataParams.Length - 1; i += 2)
                {
                    eventData[dataParams[i].ToString()] = dataParams[i + 1];
                }
            }
        }
        return eventData;
    }

    IObservable<Unit> WhenReadyToSend()
    {
        return Observable.WhenAll(
            WhenInitialized(),
            Authentication.WhenReady(),
            CurrencyManager.WhenReady(),
            GameIAPManager.WhenReady(),
            PlayerLevelManager.WhenReady(),
            TutorialStepManager.WhenReady()
        );
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }

    [System.Diagnostics.Conditional("DEBUG_LOG")]
    void DebugLog(object msg) { DebugEx.Log(Color.yellow, msg); }

}
