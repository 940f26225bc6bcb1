/*
 * Adapts the static Tapdaq AdManager and its callback observables into IAdManager observables for
 * rewarded videos. Readiness is reported when authentication is ready and the _isTapdaqReady flag
 * is set. OnInject sets that flag at once if Tapdaq is already initialised; otherwise it sets it
 * when the config-loaded callback fires after Init. Loading and showing return early when a video
 * for the tag is already ready. Otherwise loading listens for availability callbacks and triggers
 * a load, and showing waits for a successful load first. Every reward passes through
 * ShowRewardVideo_Internal, which also raises _onRewardGiven for ObserveReward subscribers. A null
 * or empty tag selects Tapdaq's untagged overloads.
 */
using System;
using Newtonsoft.Json;
using Tapdaq;
using UniRx;
using UnityEngine;
using Zenject;

public class TapdaqAdManager : MonoBehaviour, IAdManager, IDisposable
{
    [Inject] IAuthentication Authentication;
    [Inject] IUpdateManager UpdateManager;
    CompositeDisposable _disposables = new CompositeDisposable();
    bool _isTapdaqReady;

    public IObservable<Unit> WhenReady()
    {
        // Zip pairs the first emission of each source, so the result emits only after both are
        // ready. SelectMany then maps each pair to a single Unit.
        return Observable.Zip(
            Authentication.WhenReady(),
            UpdateManager.WhenAsObservable(() => { return _isTapdaqReady; })
        ).SelectMany(_ => Observable.ReturnUnit());
    }

    public IObservable<bool> ObserveRewardAdReady(string tag = null)
    {
        // A video is already loaded, so true is emitted once ready without waiting for any
        // availability callback.
        if (IsRewardedVideoReady(tag)) { return WhenReady().SelectMany(Observable.Return(true)); }
        return Observable.Create<bool>(
            (observer) => {
                var safeObserver = new SafeObserver<bool>(observer);
                var disposables = new CompositeDisposable(safeObserver.Disposable);
                Action<TDAdEvent, bool> handleAdAvailable = Functional.Lambda<TDAdEvent, bool>((tdAdEvent, available) =>
                {
                    // Only rewarded-video events whose tag equals the requested tag exactly are
                    // counted. The first match emits available or not and completes.
                    if (tdAdEvent.GetTypeOfEvent() == TDAdType.AD_REWARDED_VIDEO && tdAdEvent.tag == tag)
                    {
                        safeObserver.OnNextAndCompleted(available);
                    }
                });
                // Availability listeners are attached only after WhenReady emits. They share the
                // returned disposables, so disposing the subscription detaches them.
                WhenReady()
                    .Subscribe(_ => {
                        TDCallbackExtensions.ObserveAdAvailable()
                            .Subscribe(tdAdEvent => handleAdAvailable(tdAdEvent, true))
                            .AddTo(disposables);
                        TDCallbackExtensions.ObserveAdNotAvailable()
                            .Subscribe(tdAdEvent => handleAdAvailable(tdAdEvent, false))
                            .AddTo(disposables);
                    }).AddTo(disposables);
                Disposable.Create(() => { }).AddTo(disposables);
                return disposables;
            }
        );
    }

    public IObservable<bool> LoadRewardAdVideo(string tag = null)
    {
        if (IsRewardedVideoReady(tag)) { return WhenReady().SelectMany(Observable.Return(true)); }
        return Observable.Create<bool>(
            (observer) => {
                var safeObserver = new SafeObserver<bool>(observer);
                var disposables = new CompositeDisposable(safeObserver.Disposable);
                WhenReady()
                    .Subscribe(_ => {
                        // The load is requested while subscribing to ObserveRewardAdReady, so the
                        // availability callback for this load is what gets emitted.
                        ObserveRewardAdReady(tag)
                            .DoOnSubscribe(() => LoadRewardVideo_OptionalTag(tag))
                            .Subscribe(adReady => safeObserver.OnNextAndCompleted(adReady))
                            .AddTo(disposables);
                    }).AddTo(disposables);
                return disposables;
            }
        );
    }

    public IObservable<AdRewardData> ShowRewardVideo(string tag = null)
    {
        if (IsRewardedVideoReady(tag))
        {
            // The video is already loaded, so it is shown directly once the manager is ready.
            return WhenReady().SelectMany(_ => ShowRewardVideo_Internal(tag));
        }
        return Observable.Create<AdRewardData>(
            (observer) => {
                var safeObserver = new SafeObserver<AdRewardData>(observer);
                var disposables = new CompositeDisposable(safeObserver.Disposable);
                WhenReady()
                    .Subscribe(_ => {
                        LoadRewardAdVideo(tag)
                            .Subscribe(available => {
                                // If the load reports unavailable, the sequence completes with no
                                // reward.
                                if (!available)
                                {
                                    safeObserver.OnCompleted();
                                    return;
                                }
                                ShowRewardVideo_Internal(tag)
                                    .Subscribe(adRewardData => safeObserver.OnNextAndCompleted(adRewardData))
                                    .AddTo(disposables);
                            }).AddTo(disposables);
                    }).AddTo(disposables);
                return disposables;
            }
        );
    }

    bool IsRewardedVideoReady(string tag = null)
    {
        // Tapdaq has separate untagged calls, so an empty tag is treated like null here and in the
        // two helpers below.
        if (string.IsNullOrEmpty(tag))
        {
            return AdManager.IsRewardedVideoReady();
        }
        else
        {
            return AdManager.IsRewardedVideoReady(tag);
        }
    }

    void LoadRewardVideo_OptionalTag(string tag)
    {
        if (string.IsNullOrEmpty(tag)) { AdManager.LoadRewardedVideo(); }
        else { AdManager.LoadRewardedVideo(tag); }
    }

    void ShowRewardVideo_OptionalTag(string tag)
    {
        if (string.IsNullOrEmpty(tag)) { AdManager.ShowRewardVideo(); }
        else { AdManager.ShowRewardVideo(tag); }
    }

    /// <summary>
    /// The validation listener is subscribed before ShowRewardVideo_OptionalTag runs, so a
    /// validation raised during the show is not missed.
    /// </summary>
    IObservable<AdRewardData> ShowRewardVideo_Internal(string tag)
    {
        return Observable.Create<AdRewardData>(
            (observer) => {
                var safeObserver = new SafeObserver<AdRewardData>(observer);
                var disposables = new CompositeDisposable(safeObserver.Disposable);
                TDCallbackExtensions.ObserveRewardVideoValidated()
                    .Subscribe((TDVideoReward tdVideoReward) => {
                        // With a tag, validations for other tags are ignored. Without one, any
                        // validation is accepted.
                        if (!string.IsNullOrEmpty(tag) && tdVideoReward.Tag != tag)
                        {
                            return;
                        }
                        // An invalid reward completes the sequence without a value.
                        if (!tdVideoReward.RewardValid)
                        {
                            safeObserver.OnCompleted();
                            return;
                        }
                        // Tag holds the requested tag, which can be null, not the tag Tapdaq
                        // reported.
                        var adRewardData = new AdRewardData()
                        {
                            Tag = tag,
                            RewardAmount = tdVideoReward.RewardAmount,
                            JsonData = JsonConvert.SerializeObject(tdVideoReward.RewardJson),
                        };
                        // ObserveReward subscribers are notified before this caller receives the
                        // reward.
                        _onRewardGiven.SafeEvaluate(adRewardData);
                        safeObserver.OnNext(adRewardData);
                        safeObserver.OnCompleted();
                    }).AddTo(disposables);
                ShowRewardVideo_OptionalTag(tag);
                return disposables;
            }
        );
    }

    event Action<AdRewardData> _onRewardGiven;
    /// <summary>
    /// Each subscriber adds its own handler to the event, and disposing the subscription removes
    /// it.
    /// </summary>
    public IObservable<AdRewardData> ObserveReward()
    {
        return Observable.FromEvent<AdRewardData>(
            e => _onRewardGiven += e,
            e => _onRewardGiven -= e
        );
    }

    /// <summary>
    /// Unity's pause message is forwarded so Tapdaq can react to the app being backgrounded or
    /// resumed.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        AdManager.OnApplicationPause(pauseStatus);
    }

    [Inject]
    void OnInject()
    {
        if (AdManager.IsInitialised())
        {
            _isTapdaqReady = true;
            return;
        }
        // The config-loaded listener is subscribed before Init is called, so the callback cannot
        // fire unobserved.
        TDCallbackExtensions.ObserveTapdaqConfigLoaded().Subscribe(_ => _isTapdaqReady = true);
        AdManager.Init();
    }

    [System.Diagnostics.Conditional("DEBUG_LOG")]
    void DebugLog(object msg) { DebugEx.Log(msg); }

    public void Dispose()
    {
        _disposables.Dispose();
    }
}
