/*
 * Implements the IAP manager interface without contacting a store. Once the data cache is ready,
 * it marks itself initialized. Each TryPurchase then waits for that flag, raises the purchase
 * event with null arguments and reports true. The store listener callbacks do nothing, and
 * ProcessPurchase acknowledges every transaction as Complete.
 */
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.Purchasing;
using Zenject;
using UniRx;

public class GameIAPManager_Static : IGameIAPManager, IDisposable, IStoreListener
{
    private IDisposable _disposable;
    private bool _initialized;

    [Inject]
    private IGameSparksManager GameSparksManager;

    [Inject]
    private IFortressDataCache FortressDataCache;

    [Inject]
    private IUpdateManager UpdateManager;

    #region Event Handlers

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEventArgs)
    {
        return PurchaseProcessingResult.Complete;
    }

    #region IGameIAPManager

    public IObservable<Unit> WhenReady()
    {
        return UpdateManager.WhenAsObservable(() => _initialized);
    }

    public IObservable<bool> TryPurchase(string unityProductId)
    {
        // Cold observable: each subscription gets its own wait on readiness and reports success
        // for any id, which is never checked.
        return Observable.Create<bool>(observer =>
        {
            var safeObserver = new SafeObserver<bool>(observer);

            // The SafeObserver's disposable goes into the composite, so unsubscribing also
            // releases the wrapper.
            var disposables = new CompositeDisposable(safeObserver.Disposable);

            WhenReady()
                .Subscribe(_ =>
                {
                    // CreateFakePurchaseEventArgs returns null, so ObservePurchase subscribers
                    // receive null args here.
                    _onPurchase.SafeEvaluate(CreateFakePurchaseEventArgs());
                    safeObserver.OnNext(true);
                    safeObserver.OnCompleted();
                })
                .AddTo(disposables);

            return disposables;
        });
    }

    public IObservable<PurchaseEventArgs> ObservePurchase()
    {
        return Observable.FromEvent<PurchaseEventArgs>(e => _onPurchase += e, e => _onPurchase -= e);
    }

    #endregion

    #endregion

    #region IDisposable Implementation

    public void Dispose()
    {
        if (_disposable != null)
        {
            _disposable.Dispose();
        }
    }

    #endregion

    #region Implementation

    private PurchaseEventArgs CreateFakePurchaseEventArgs()
    {
        return null;
    }

    [Inject]
    private void OnInject()
    {
        // Initialization waits only for the data cache; no products are registered.
        _disposable = FortressDataCache.WhenReady().Subscribe(_ => Initialize());
    }

    private void Initialize()
    {
        _initialized = true;
    }

    private event Action<PurchaseEventArgs> _onPurchase;

    #endregion
}
