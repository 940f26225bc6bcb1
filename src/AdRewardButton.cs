/*
 * Drives a Button for a rewarded ad identified by _rewardTag. On injection it asks AdManager to
 * load a video, disabling the button and showing the unavailable sprite while loading, then
 * enabling it once the load emits. A click first checks StoreManager.CanWatchAd and pushes an info
 * popup if blocked; otherwise it shows the video and passes a validated reward to RewardValidated.
 * When a show completes or fails, UpdateButton runs again to reload. Two CompositeDisposable sets
 * are kept: one for the load and one for the click handler and show. Each is disposed and replaced
 * before reuse, and both are released on destroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UniRx;

[RequireComponent(typeof(Button))]
public class AdRewardButton : MonoBehaviour
{
    [Header("Ad Data")]
    [SerializeField] string _rewardTag;

    [Header("Button")]
    [SerializeField] Sprite _availableImage;
    [SerializeField] Sprite _unavailableImage;

    [Inject(Id = "PopupStack")] IMenuStack PopupStack;
    [Inject(Id = "FromComponent")] Button Button;
    [Inject(Id = "FromComponent")] Image Image;
    [Inject] IAdManager AdManager;
    [Inject] ICurrencyManager CurrencyManager;
    [Inject] IGameSparksManager GameSparksManager;
    [Inject] IStoreManager StoreManager;
    [Inject] ILocalizationManager LocalizationManager;
    CompositeDisposable _availableDisposables = new CompositeDisposable();
    CompositeDisposable _updateDisposables = new CompositeDisposable();

    [Inject]
    void OnInject()
    {
        UpdateButton();
        var _ = StoreManager.CanWatchAd;
    }

    void UpdateButton()
    {
        // If the Button or either sprite reports IsNull, nothing is loaded and the button keeps
        // its current look and interactability.
        if (Button.IsNull() || _unavailableImage.IsNull() || _availableImage.IsNull())
        {
            return;
        }
        // Dropping the previous load subscription keeps repeated reloads, one after every shown
        // video, from leaving older loads running.
        _updateDisposables?.Dispose();
        _updateDisposables = new CompositeDisposable();
        // Any emitted value, including false, enables the button. A load error is only logged, so
        // the button stays disabled.
        AdManager.LoadRewardAdVideo(_rewardTag)
            .DoOnSubscribe(MakeButtonUnavailable)
            .Subscribe(
                _ => MakeButtonAvailable(),
                ex => DebugLog(ex)
            )
            .AddTo(_updateDisposables);
    }

    void MakeButtonAvailable()
    {
        if (Button.IsNull()) { return; }
        // The click handler is subscribed again on every availability. Without disposing the old
        // set, one click would start several shows.
        _availableDisposables?.Dispose();
        _availableDisposables = new CompositeDisposable();
        Button.OnClickAsObservable().Subscribe(
            _ => {
                // When blocked, only the popup appears. No ad is shown and the button stays
                // enabled.
                if(!StoreManager.CanWatchAd){
                    var infoParams = new InfoController.InfoParams()
                    {
                        Title = LocalizationManager.Localize("watchAd_blocked_title"),
                        Message = LocalizationManager.Localize("watchAd_blocked_message"),
                        CloseByTap = true
                    };
                    PopupStack.PushMenu("Popups/InfoPopup", infoParams, true);
                    return;
                }
                // The show subscription lives in the same set as the click handler, so the next
                // MakeButtonAvailable call, reached through UpdateButton, disposes it.
                AdManager.ShowRewardVideo(_rewardTag)
                    .DoOnSubscribe(MakeButtonUnavailable)
                    .DoOnCompleted(UpdateButton)
                    .Subscribe(RewardValidated, ex => { DebugLog(ex); UpdateButton(); })
                    .AddTo(_availableDisposables);
            }
        ).AddTo(_availableDisposables);

        if (_availableImage.IsAlive())
        {
            Image.sprite = _availableImage;
        }
        Button.interactable = true;
    }

    void RewardValidated(AdRewardData adRewardData)
    {
        // The server request is fire-and-forget, and the local credit uses the same RewardAmount
        // tagged as AdReward.
        StoreManager.ReportAdWatched();
        GameSparksManager.SendRequest("CurrencyManager", "RewardHardCurrency", "quantity", adRewardData.RewardAmount)
            .Subscribe();
        CurrencyManager.CreditHardCurrency(adRewardData.RewardAmount, CreditReason.AdReward);
    }

    void MakeButtonUnavailable()
    {
        if (Button.IsNull()) { return; }
        if (_unavailableImage.IsAlive())
        {
            Image.sprite = _unavailableImage;
        }
        Button.interactable = false;
    }

    void OnDestroy()
    {
        Dispose();
    }

    /// <summary>
    /// Fields are nulled after disposal, so a later Dispose call is skipped by the null-conditional
    /// checks.
    /// </summary>
    void Dispose()
    {
        _availableDisposables?.Dispose();
        _availableDisposables = null;
        _updateDisposables?.Dispose();
        _updateDisposables = null;
    }

    /// <summary>
    /// The Conditional attribute removes every call to this method unless DEBUG_LOG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    void DebugLog(object msg) { DebugEx.Log(msg); }
}
