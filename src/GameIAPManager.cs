/*
 * Runs in-app purchases through Unity Purchasing, using the game's pack table as the product
 * catalogue and a game server for receipt handling. When the data cache reports ready, Initialize
 * registers every pack and the Android test products with the store, then raises the ready flag.
 * TryPurchase waits for that flag and records one PurchaseInProgressData holding the caller's
 * observer, then asks the store controller to buy. The store answers through ProcessPurchase or
 * OnPurchaseFailed. These map the product to a pack, optionally validate and log the receipt, and
 * send the Google Play signed data to the server. Every path ends in CompletePurchaseInProgress,
 * which emits the caller's single true or false result.
 */
#define DEBUG_LOG
using System;
using GameSparks.Api.Requests;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using Zenject;
using System.Diagnostics;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;

public class GameIAPManager : IGameIAPManager, IDisposable, IStoreListener
{
    /// <summary>
    /// Set only in OnInitialized, so it stays null until the store reports a successful
    /// initialization.
    /// </summary>
    private IStoreController _storeController_internal;
    /// <summary>
    /// Holds at most one tracked purchase; assign it only through the PurchaseInProgress property
    /// so thread-abort suspension stays paired.
    /// </summary>
    private PurchaseInProgressData _purchaseInProgress_internal;

    private const string kInfo_PurchaseFailure_Title = "info_purchase_failure_title";
    private const string kInfo_PurchaseFailure_Message = "info_purchase_failure_message";

    [Inject(Id = "PopupStack")]
    private IMenuStack PopupStack;

    [Inject]
    private IGameSparksManager GameSparksManager;

    [Inject]
    private IExceptionHandler ExceptionHandler;

    [Inject]
    private IFortressDataCache FortressDataCache;

    [Inject]
    private IUpdateManager UpdateManager;

    [Inject]
    private ILocalizationManager LocalizationManager;

    [Inject]
    private SmartConsole SmartConsole;

    /// <summary>
    /// Google Play's reserved static test product ids. Initialize registers them as consumables,
    /// and ProcessPurchase accepts them as their own pack id because they are not in the pack
    /// table.
    /// </summary>
    private List<string> _androidTests = new List<string>() { "android.test.purchased", "android.test.canceled", "android.test.refunded", "android.test.item_unavailable" };
    /// <summary>
    /// Set at the end of Initialize; WhenReady and TryPurchase_Internal watch it through
    /// UpdateManager.
    /// </summary>
    private bool _initialized;
    private IDisposable _disposable;

    /// <summary>
    /// Console cheat toggles read as bools; when one is on, TryPurchase swaps in the matching test
    /// product id and the availability check is bypassed.
    /// </summary>
    private SmartConsole.Variable<bool> _androidTestPurchased;
    private SmartConsole.Variable<bool> _androidTestCanceled;
    private SmartConsole.Variable<bool> _androidTestRefunded;
    private SmartConsole.Variable<bool> _androidTestItemUnavailable;
    /// <summary>
    /// When on, ProcessPurchase skips both receipt logging and CrossPlatformValidator.
    /// </summary>
    private SmartConsole.Variable<bool> _skipIAPValidation;

    #region Event Handlers
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        DebugLog(controller);
        _storeController_internal = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        DebugLog(error);
        // Initialization failure is reported by throwing from the store callback, not through a
        // flag or the WhenReady stream.
        throw new Exception("GameIAPManager Initialization failed: " + error);
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason reason)
    {
        DebugLog("Product: " + product + "\tReason: " + reason);

        // A user cancellation ends the purchase silently; any other reason shows a popup, with the
        // reason passed as the message's format argument.
        if (reason != PurchaseFailureReason.UserCancelled)
        {
            ShowPopup(LocalizationManager.Localize(kInfo_PurchaseFailure_Title), LocalizationManager.Localize(kInfo_PurchaseFailure_Message, reason));
        }

        CompletePurchaseInProgress(false, null, reason);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEventArgs)
    {
        UnityEngine.Purchasing.Product product = purchaseEventArgs.purchasedProduct;
        DebugLog("PurchaseEventArgs\n\tavailableToPurchase: " + product.availableToPurchase +
            "\n\tdefinition: " + product.definition +
            "\n\thasReceipt: " + product.hasReceipt +
            "\n\treceipt: " + product.receipt +
            "\n\ttransactionID: " + product.transactionID);

        DebugLog("PurchaseInProgress: " + this.PurchaseInProgress);

        // With no tracked request there is no observer to notify, so the transaction is
        // acknowledged as Complete and nothing is sent to the server.
        if (PurchaseInProgress.IsNull())
        {
            return PurchaseProcessingResult.Complete;
        }

        // Finds the pack whose unityProductId matches the tracked request. When none matches,
        // FirstOrDefault yields a default pair whose Key is null, which the empty check below
        // catches.
        string packId = HCPackDataTable.FirstOrDefault(kvp => kvp.Value.unityProductId == _purchaseInProgress_internal.UnityProductId).Key;

        if (_androidTests.Contains(_purchaseInProgress_internal.UnityProductId))
        {
            packId = _purchaseInProgress_internal.UnityProductId;
        }

        // For example, a request for "android.test.purchased" reaches here with packId
        // "android.test.purchased" even though no pack has that id.
        DebugLog("PackId: " + packId);

        // An unknown product reports false to the caller, yet is still acknowledged as Complete.
        if (string.IsNullOrEmpty(packId))
        {
            DebugLog("packId isNullOrEmpty TRUE");

            ShowPopup(LocalizationManager.Localize(kInfo_PurchaseFailure_Title), LocalizationManager.Localize(kInfo_PurchaseFailure_Message, "Invalid packId: " + packId));

            // Complete so it doesn't try processing the purchase again.
            CompletePurchaseInProgress(false, purchaseEventArgs);
            return PurchaseProcessingResult.Complete;
        }

        if (!_skipIAPValidation)
        {
            // Built from the GooglePlayTangle and AppleTangle data and the app identifier;
            // Validate throws when the receipt does not pass.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            try
            {
                DebugLog("Logging Receipt");
                // Subscribed without handlers, so the logging result is not awaited and does not
                // affect the purchase.
                GameSparksManager
                    .SendRequest("TestManager", "LogReceipt", "receipt", purchaseEventArgs.purchasedProduct.receipt)
                    .Subscribe();

                DebugLog("Validating");
                validator.Validate(purchaseEventArgs.purchasedProduct.receipt);
            }
            catch
            {
                // Any exception from the logging call or Validate reports false to the caller and
                // is then rethrown to the store callback, so no PurchaseProcessingResult is
                // returned.
                DebugLog("Validation: FAIL");

                ShowPopup(LocalizationManager.Localize(kInfo_PurchaseFailure_Title), LocalizationManager.Localize(kInfo_PurchaseFailure_Message, "Validation"));

                CompletePurchaseInProgress(false, purchaseEventArgs);
                throw;
            }

            DebugLog("Validation: SUCCESS");
        }

        // Complete is returned at once; the caller's result arrives later, from the server
        // response callback inside ProcessPurchase_Android.
        ProcessPurchase_Android(purchaseEventArgs);
        return PurchaseProcessingResult.Complete;
    }

    #region IGameIAPManager

    public IObservable<Unit> WhenReady()
    {
        return UpdateManager.WhenAsObservable(() => _initialized);
    }

    /// <summary>
    /// The toggles are checked in order, so when several are on, the last one wins: with canceled
    /// and item_unavailable both set, the id becomes "android.test.item_unavailable".
    /// </summary>
    public IObservable<bool> TryPurchase(string unityProductId)
    {
        if (_androidTestPurchased)
        {
            unityProductId = "android.test.purchased";
        }

        if (_androidTestCanceled)
        {
            unityProductId = "android.test.canceled";
        }

        if (_androidTestRefunded)
        {
            unityProductId = "android.test.refunded";
        }

        if (_androidTestItemUnavailable)
        {
            unityProductId = "android.test.item_unavailable";
        }

        return TryPurchase_Internal(unityProductId);
    }

    /// <summary>
    /// Emits the PurchaseEventArgs of each successful purchase, raised from
    /// PurchaseInProgressData.Complete before the buyer's own observer gets true.
    /// </summary>
    public IObservable<PurchaseEventArgs> ObservePurchase()
    {
        return Observable.FromEvent<PurchaseEventArgs>(e => _onPurchase += e, e => _onPurchase -= e);
    }

    #endregion

    #endregion

    #region IDisposable Implementation

    /// <summary>
    /// Releases only the wait on the data cache; a tracked purchase and the store controller are
    /// left as they are.
    /// </summary>
    public void Dispose()
    {
        if (_disposable != null)
        {
            _disposable.Dispose();
        }
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Cold observable: each subscription waits for initialization and then becomes the tracked
    /// purchase, replacing any earlier one. Disposing the subscription clears PurchaseInProgress.
    /// </summary>
    private IObservable<bool> TryPurchase_Internal(string unityProductId)
    {
        return Observable.Create<bool>(observer =>
            {
                var disposables = new CompositeDisposable();

                disposables.Add(Disposable.Create(() =>
                    {
                        DebugLog("Dispose");
                        // Going through the setter resumes thread abort for a purchase that is
                        // still live.
                        this.PurchaseInProgress = null;

                        if (disposables.IsAlive()) disposables = null;
                    }));
                disposables.Add(UpdateManager.WhenAsObservable(() => _initialized)
                    .Subscribe(_ =>
                        {
                            // _onPurchase is passed by value, so handlers subscribed through
                            // ObservePurchase after this point are not invoked for this purchase.
                            PurchaseInProgress = new PurchaseInProgressData(observer, _onPurchase, unityProductId, ExceptionHandler);
                            UnityEngine.Purchasing.Product product = StoreController.products.WithID(unityProductId);

                            // With a test toggle on, the product is bought without checking for
                            // null or availability.
                            if (_androidTestCanceled || _androidTestRefunded || _androidTestPurchased || _androidTestItemUnavailable)
                            {
                                StoreController.InitiatePurchase(product);
                            }
                            else if (product.IsNull() || !product.availableToPurchase)
                            {
                                ShowPopup(LocalizationManager.Localize(kInfo_PurchaseFailure_Title), LocalizationManager.Localize(kInfo_PurchaseFailure_Message, "Product null or unavailable for purchase"));
                                // Reports false right away, because the store will send no
                                // callback for a purchase it never started.
                                CompletePurchaseInProgress(false, null);
                            }
                            else
                            {
                                StoreController.InitiatePurchase(product);
                            }
                        }));

                return disposables;
            });
    }

    /// <summary>
    /// Zenject calls this after field injection. Store setup waits for FortressDataCache because
    /// the product list comes from the pack table.
    /// </summary>
    [Inject]
    private void OnInject()
    {
        Debug.LogWarning("TODO: Remove IOS_SANDBOX and ANDROID_TEST_PURCHASE for release builds");

        _disposable = FortressDataCache.WhenReady().Subscribe(_ => Initialize());

        _androidTestPurchased = SmartConsole.CreateVariable<bool>("cheat.androidTestPurchased");
        _androidTestCanceled = SmartConsole.CreateVariable<bool>("cheat.androidTestCanceled");
        _androidTestRefunded = SmartConsole.CreateVariable<bool>("cheat.androidTestRefunded");
        _androidTestItemUnavailable = SmartConsole.CreateVariable<bool>("cheat.androidTestItemUnavailable");
        _skipIAPValidation = SmartConsole.CreateVariable<bool>("cheat.skipIAPValidation");
        // Validation is forced back on at every injection, whatever the console variable held
        // before.
        _skipIAPValidation.Set(false);
    }

    /// <summary>
    /// Because of ConditionalAttribute, calls are dropped unless DEBUG_LOG is defined; the #define
    /// at the top of this file keeps them here.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    private void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }

    private void Initialize()
    {
        DebugLog("BEGIN");

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each pack becomes a consumable keyed by its unityProductId, mapped to its appleProductId
        // on AppleAppStore and its googleProductId on GooglePlay.
        foreach (var kvp in HCPackDataTable)
        {
            var packData = kvp.Value;
            IDs ids = new IDs();
            ids.Add(packData.appleProductId, "AppleAppStore");
            ids.Add(packData.googleProductId, "GooglePlay");
            DebugLog(string.Format("Adding [{0}]: Apple: {1}\tGoogle: {2}", packData.unityProductId, packData.appleProductId, packData.googleProductId));
            builder.AddProduct(packData.unityProductId, ProductType.Consumable, ids);
        }

        foreach (string androidTest in _androidTests)
        {
            IDs ids = new IDs();
            ids.Add(androidTest, GooglePlay.Name);
            builder.AddProduct(androidTest, ProductType.Consumable, ids);
        }

        // Asynchronous: the outcome arrives later at OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);

        // Raised right after starting initialization, not in OnInitialized, so StoreController can
        // still be null when a waiting purchase runs.
        _initialized = true;
    }

    private void ShowPopup(string title, string message)
    {
        PopupStack.PushMenu("Popups/InfoPopup", new InfoController.InfoParams()
            {
                Title = title,
                Message = message,
            });
    }

    private void ProcessPurchase_Android(PurchaseEventArgs purchaseEventArgs)
    {
        DebugLog("BEGIN");
        // The Unity IAP receipt is JSON whose Payload field, for Google Play, is itself a JSON
        // string holding "json" and "signature". Both parses sit outside the try, so a receipt
        // without that shape throws out of this method.
        var payloadString = JObject.Parse(purchaseEventArgs.purchasedProduct.receipt)["Payload"].ToString();

        DebugLog("payloadString: " + payloadString);

        JObject payload = JObject.Parse(payloadString);

        DebugLog("payload: " + payload);

        try
        {
            // Computed only to feed the debug log below.
            string count = payload.Children().Count().ToString();
            string children = string.Join(",", payload.Children().Select(ch => ch.ToString()).ToArray());

            DebugLog("payload details: Count: " + count + "\tchildren: " + children);

            JToken jsonObj = payload["json"];
            DebugLog("jsonObj: " + jsonObj);

            var json = payload["json"].Value<string>();
            DebugLog("json: " + json);

            var signature = payload["signature"].Value<string>();
            DebugLog("signature: " + signature);

            // Pass the receipt into the GooglePlay handler to validate and record the purchase BEFORE itemising
            new GooglePlayBuyGoodsRequest()
                .SetSignature(signature)
                .SetSignedData(json)
                .Send(response =>
                    {
                        DebugLog("Gamesparks response: " + response.JSONString);
                        if (response.HasErrors)
                        {
                            CompletePurchaseInProgress(false, purchaseEventArgs);
                            // Reports false to the caller, then throws with the server's error
                            // JSON.
                            throw new Exception("GooglePlayBuyGoodsRequest: " + response.Errors.JSON);
                        }

                        CompletePurchaseInProgress(true, purchaseEventArgs);
                    });
        }
        catch (Exception ex)
        {
            // Problems reading the payload fields or building the request show the message with
            // the raw receipt, then report false.
            DebugLog("Purchase Validation Exception: " + ex.Message);
            ShowPopup("Google Purchase Validation Error", ex.Message + "\n" + purchaseEventArgs.purchasedProduct.receipt);

            CompletePurchaseInProgress(false, purchaseEventArgs);
        }
    }

    private IStoreController StoreController { get { return _storeController_internal; } }

    /// <summary>
    /// Fetched from the cache on every access and enumerated as key/value pairs keyed by pack id.
    /// </summary>
    private HCPackDataTable HCPackDataTable { get { return FortressDataCache.GetTable<HCPackDataTable>(); } }

    /// <summary>
    /// Does nothing when no purchase is tracked.
    /// </summary>
    private void CompletePurchaseInProgress(bool success, PurchaseEventArgs args, PurchaseFailureReason? failureReason = null)
    {
        if (PurchaseInProgress.IsAlive()) PurchaseInProgress.Complete(success, args);
    }

    /// <summary>
    /// Each assignment, null included, ends with SuspendThreadAbort; a live previous value is first
    /// balanced with ResumeThreadAbort.
    /// </summary>
    private PurchaseInProgressData PurchaseInProgress
    {
        get { return _purchaseInProgress_internal; }
        set
        {
            if (_purchaseInProgress_internal.IsAlive()) ExceptionHandler.ResumeThreadAbort();
            ExceptionHandler.SuspendThreadAbort();

            _purchaseInProgress_internal = value;
        }
    }

    private event Action<PurchaseEventArgs> _onPurchase;

    /// <summary>
    /// Ties one buyer's observer to the purchase event and keeps thread abort suspended from
    /// construction until Complete.
    /// </summary>
    private class PurchaseInProgressData
    {
        private SafeObserver<bool> _purchaseObserver;
        private IExceptionHandler _exceptionHandler;
        private Action<PurchaseEventArgs> _onPurchase;

        public PurchaseInProgressData(IObserver<bool> purchaseObserver, Action<PurchaseEventArgs> onPurchase, string unityProductId, IExceptionHandler exceptionHandler)
        {
            _purchaseObserver = new SafeObserver<bool>(purchaseObserver);
            _exceptionHandler = exceptionHandler;

            _exceptionHandler.SuspendThreadAbort();

            this.UnityProductId = unityProductId;
            _onPurchase = onPurchase;
        }

        public string UnityProductId { get; private set; }

        /// <summary>
        /// Reports the outcome once; the null check on _purchaseObserver is the guard against a
        /// repeat call, which logs an error and returns.
        /// </summary>
        public void Complete(bool success, PurchaseEventArgs args)
        {
            if (_purchaseObserver.IsNull())
            {
                Debug.LogError("Completing purchase (" + UnityProductId + ") more than once");
                return;
            }

            // Balances the SuspendThreadAbort made in the constructor.
            _exceptionHandler.ResumeThreadAbort();

            if (success)
            {
                // Raised before the observer is notified, so ObservePurchase subscribers see the
                // args first.
                _onPurchase.SafeEvaluate(args);
            }

            _purchaseObserver.OnNextAndCompleted(success);
            // Drops the wrapped observer after it emits its single value and completes.
            _purchaseObserver.Clear();
        }
    }

    #endregion
}
