/*
 * Runs the in-game store: chest purchases and soft-currency packs paid with hard currency,
 * real-money hard-currency packs through the IAP manager, and a rolling limit on rewarded ad views
 * kept on the server as a slash-separated list of timestamps. The timestamps count seconds from a
 * fixed UTC epoch set in GetSecondsFrom2018, measured on server time. Successful purchases are
 * broadcast through an event that ObservePurchase exposes as an observable. At most one real-money
 * purchase is in flight at a time, tracked by _purchaseDisposables, which clears itself when the
 * purchase ends or is disposed.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using UniRx;
using Zenject;
using Newtonsoft.Json;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class StoreManager : IStoreManager, System.IDisposable
{
    #region Injected
    [Inject]
    readonly IInstanceProvider InstanceProvider;
    [Inject]
    readonly ICurrencyManager CurrencyManager;
    [Inject]
    readonly IDecksManager DecksManager;
    [Inject]
    readonly IFortressDataCache FortressDataCache;
    [Inject]
    readonly IGameSparksManager GameSparksManager;
    [Inject]
    readonly IMedalsManager MedalsManager;
    [Inject(Id = "PopupStack")]
    readonly IMenuStack PopupStack;
    [Inject]
    readonly IAudioManager AudioManager;
    [Inject]
    readonly ILocalizationManager LocalizationManager;
    [Inject]
    readonly IServerTime ServerTime;
    [Inject]
    readonly IUpdateManager UpdateManager;
    [Inject]
    readonly IGameIAPManager GameIAPManager;
    #endregion

    event System.Action<StorePurchaseData> _onPurchase;

    public void Dispose()
    {
        if (_purchaseDisposables.IsAlive())
        {
            _purchaseDisposables.Dispose();
        }
    }

    const string kInfo_NotEnoughGems_Title = "info_not_enough_gems_title";
    const string kInfo_NotEnoughGems_Message = "info_not_enough_gems_message";


    /// <summary>
    /// Null means the ad history hasn't been fetched yet, empty means no views are recorded, and
    /// otherwise it holds "/t1/t2/..." with the newest entry first.
    /// </summary>
    private string _adMemory;
    /// <summary>
    /// The rolling window is 12 * 60 * 60 = 43200 seconds, or 12 hours.
    /// </summary>
    const int kAdWatchLimit = 12 * 60 * 60;


    public bool CanWatchAd
    {
        get
        {
            int unixSeconds = GetSecondsFrom2018();
            
            // The first read starts a server fetch and returns false; later reads use the cached
            // value once the response has stored it.
            if (_adMemory == null)
            {
                GameSparksManager.SendRequest("StoreManager", "GetPendingPackId")
                    .Subscribe(response =>
                    {
                        var deserialized = JsonConvert.DeserializeObject<Dictionary<string, string>>(response);
                        var remotePendingPackId = deserialized["PendingPackId"];
                        if (remotePendingPackId == null)
                        {
                            Debug.LogError("PendingPackId is null!");
                            _adMemory = string.Empty;
                        }
                        else
                        {
                            _adMemory = remotePendingPackId;
                        }
                    });
                return false;
            }
            else if (_adMemory.Length == 0)
            {
                return true;
            }
            else
            {
                // For example, memory "/50000/10000" at now = 60000: 10000 seconds falls inside
                // the 43200-second window and 50000 does not, so timesWatched is 1 and the result
                // is true.
                string[] visits = _adMemory.Split('/').Where(element => !string.IsNullOrEmpty(element)).ToArray();
                
                int timesWatched = 0;
                for (int i = 0; i < visits.Length; ++i)
                {
                    int lastVisitSeconds = int.Parse(visits[i]);
                    if ((unixSeconds - lastVisitSeconds) < kAdWatchLimit)
                    {
                        timesWatched++;
                    }
                }

                // Five or more views inside the window block further ads.
                if (timesWatched >= 5)
                {
                    return false;
                }
            }
            
            return true;
        }
    }

    public void ReportAdWatched()
    {
        int unixSeconds = GetSecondsFrom2018();

        // Empty or unfetched history starts a new list holding only this view.
        if (string.IsNullOrEmpty(_adMemory))
        {
            _adMemory = "/" + unixSeconds;
            GameSparksManager.SendRequest("StoreManager", "SetPendingPackId", "packId", _adMemory).Subscribe();
            return;
        }

        // The new timestamp is prepended, so entries run newest first; for example, "/300/200" at
        // 400 becomes ["400","300","200"].
        string[] currentAds = string.Concat("/", unixSeconds.ToString(), _adMemory).Split('/').Where(element => !string.IsNullOrEmpty(element)).ToArray();
        _adMemory = string.Empty;

        int maxCount = currentAds.Length;
        // Only the five newest entries are kept and the rest are dropped, which matches the
        // five-view limit in CanWatchAd.
        if (maxCount > 5)
        {
            maxCount = 5;
        }

        for (int i = 0; i < maxCount; ++i)
        {
            _adMemory += "/" + currentAds[i];
        }

        GameSparksManager.SendRequest("StoreManager", "SetPendingPackId", "packId", _adMemory).Subscribe();
    }

    
    int GetSecondsFrom2018()
    {
        var startingDate = new System.DateTime(2018, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // The result is truncated to whole seconds and stored in an int.
        int unixSeconds = (int)(ServerTime.Time - startingDate).TotalSeconds;
        return unixSeconds;
    }

    StoreChestDataTable StoreChestDataTable
    {
        get { return FortressDataCache.GetTable<StoreChestDataTable>(); }
    }

    SCPackDataTable SCPackDataTable
    {
        get { return FortressDataCache.GetTable<SCPackDataTable>(); }
    }

    HCPackDataTable HCPackDataTable
    {
        get { return FortressDataCache.GetTable<HCPackDataTable>(); }
    }

    CompositeDisposable _purchaseDisposables;

    public IObservable<StorePurchaseData> ObservePurchase()
    {
        return Observable.FromEvent<StorePurchaseData>(e => _onPurchase += e, e => _onPurchase -= e);
    }

    void HandlePurchase(StorePurchaseData data)
    {
        // SafeEvaluate is used because _onPurchase is null until something subscribes through
        // ObservePurchase.
        _onPurchase.SafeEvaluate(data);
    }

    public void BuyChest(string chestId)
    {
        var storeChestData = StoreChestDataTable.GetValue(chestId);
        // The cost depends on the player's current medal level, which indexes the chest's cost
        // table.
        int cost = storeChestData.medalLevelToCost[MedalsManager.MedalsLevel];
        // Hard currency is debited locally before any server call; on failure the player sees a
        // popup and is sent to the hard-currency store.
        if (!CurrencyManager.DebitHardCurrency( cost ))
        {
            var infoParams = new InfoController.InfoParams()
            {
                Title = LocalizationManager.Localize(kInfo_NotEnoughGems_Title),
                Message = LocalizationManager.Localize(kInfo_NotEnoughGems_Message),
            };
            PopupStack.PushMenu("Popups/InfoPopup", infoParams, false);
            InstanceProvider.RunUsing<IFrontEndGameState>(frontEndGameState => frontEndGameState.GoToHardCurrencyStore());
            return;
        }
        var chestData = FortressDataCache.GetTable<ChestDataTable>().GetValue(chestId);

        if (!string.IsNullOrEmpty(chestData.chestPurchaseAudio))
        {
            AudioManager.PlaySFX(chestData.chestPurchaseAudio, null, 1.0f);
        }
        
        // The purchase event is raised from the server response pipeline, and the response is
        // parsed into OpenChest for DecksManager to open the chest.
        var buyRequest = GameSparksManager.SendRequest("StoreManager", "BuyChest", "chestId", chestId)
            .Do(_ => HandlePurchase(new StorePurchaseData {ChestPurchased = chestId}))
            .Select(JsonConvert.DeserializeObject<OpenChest>);
        DecksManager.OpenChest(chestId, CreditReason.StorePurchase, buyRequest, string.Empty);
    }


    public void BuySC(string packId)
    {
        var scPackData = SCPackDataTable.GetValue(packId);

        if (!CurrencyManager.DebitHardCurrency( scPackData.hcCost ))
        {
            var infoParams = new InfoController.InfoParams()
            {
                Title = LocalizationManager.Localize("store_not_enough_gems"),
                Message = LocalizationManager.Localize("store_collect_more_gems"),
            };
            PopupStack.PushMenu("Popups/InfoPopup", infoParams, false);
            return;
        }

        // Soft currency is credited locally right after the debit, while the purchase event comes
        // from the subscription to the server request.
        CurrencyManager.CreditSoftCurrency(scPackData.scReward, CreditReason.StorePurchase);
        GameSparksManager.SendRequest("StoreManager", "BuySC", "packId", packId)
            .Subscribe(() => HandlePurchase(new StorePurchaseData() { SoftCurrencyPurchased = scPackData.scReward }));
    }

    public void BuyHC(string packId)
    {
        // A live _purchaseDisposables marks a real-money purchase still in flight, so a second tap
        // is ignored.
        if (_purchaseDisposables.IsAlive())
        {
            Debug.LogWarning("Preventing two purchases at once");
            return;
        }

        var hcPackData = HCPackDataTable.GetValue(packId);

        _purchaseDisposables = new CompositeDisposable();
        // This entry clears the field when the composite is disposed, for example by Dispose, so
        // another purchase can start.
        _purchaseDisposables.Add(Disposable.Create(() =>
        {
            _purchaseDisposables = null;
        }));

        _purchaseDisposables.Add(GameIAPManager.TryPurchase(hcPackData.unityProductId)
            .DoOnError(e =>
            {
                DebugLog("BuyHC", string.Format("Unity IAP failed with error {0}", e));
            })
            .DoOnTerminate(() =>
            {
                // Clears the in-flight marker on completion or error, without disposing the
                // composite.
                _purchaseDisposables = null;
            })
            .Subscribe(purchaseResult =>
        {
            // Currency is credited only for a true result, and only while CurrencyManager is still
            // alive.
            if (purchaseResult && CurrencyManager.IsAlive())
            {
                DebugLog("BuyHC", "purchased with GameIAP");
                HandlePurchase(new StorePurchaseData() {HardCurrencyPurchased = hcPackData.hcReward});
                CurrencyManager.CreditHardCurrency(hcPackData.hcReward, CreditReason.StorePurchase);
            }
        }));
    }

    /// <summary>
    /// Calls to this method are removed unless the DEBUG_LOG symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    private void DebugLog(string method, object msg)
    {
        UnityEngine.Debug.LogFormat("{0}.{1}: {2}", "StoreManager", method, msg);
    }
}
