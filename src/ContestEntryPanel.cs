/*
 * Drives a clickable contest banner: assigning contest data rebinds the join and details buttons,
 * fills the localized title and description, and loads a background either from a web URL or from
 * a resource path. While enabled, a coroutine refreshes the countdown text and button visibility
 * once a second. Every button and image subscription goes into one composite disposable that is
 * replaced on each data assignment and released on destroy, so stale handlers and loads are
 * dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

[RequireComponent(typeof (Button))]
public class ContestEntryPanel : MonoBehaviour, IContestPanelController {
    [SerializeField] private Image _background;

    [Header("Title Top")]
    [SerializeField] private Transform _titleTop;
    [SerializeField] private TextMeshProUGUI _titleTopTitleText;
    [SerializeField] private TextMeshProUGUI _titleTopDescText;
    [SerializeField] private TextMeshProUGUI _timerText;
    [SerializeField] private Button _joinButton;
    [SerializeField] private Button _detailsButton;

    private bool _destroyed;

    private CompositeDisposable _disposables = new CompositeDisposable();
    private ContestData _contestData;

    #region Injection

    [Inject] private IMenuStack MenuStack;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IContsetManager ContestManager;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private IWebImageManager WebImageManager;
    [Inject] private IAudioManager AudioManager;

    #endregion
    /// <summary>
    /// Setting this runs the full refresh in UpdateContestData; the showcase method writes the
    /// backing field directly, so that refresh and its join-button binding are skipped there.
    /// </summary>
    public ContestData ContestData {
        get { return _contestData; }
        set {
            _contestData = value;
            UpdateContestData();
        }
    }

    //Show contest case
    public void UpdateContestData_Showcase(string contestId, string contestName, string contestDesc, string imagePath, long startTime, long endTime) {
        // Replacing the composite disposes handlers from any earlier assignment so a click doesn't
        // fire several handlers.
        Disposables = new CompositeDisposable();

	    _joinButton.gameObject.SetActive(false);
        _detailsButton.gameObject.SetActive(true);

        // IsParticipating is true so the per-second button refresh keeps the join button hidden
        // for this sample contest; its reward tiers are fixed at ranks 0–1, 2–3 and 4–8.
        ContestData showroomData = new ContestData {
            Id = contestId,
            Name = contestName,
            Description = contestDesc,
            BackgroundUrl = string.Empty,
	        BackgroundImagePath = imagePath,
            IsParticipating = true,
            StartTime = startTime,
	        EndTime =  endTime,
            RewardsDescriptions = new List<ContestRewardDescription>() 
            {
                new ContestRewardDescription() { RankMin = 0, RankMax = 1, Reward = new ContestReward() { HardCurrency = 1000, SoftCurrency = 500 } },
                new ContestRewardDescription() { RankMin = 2, RankMax = 3, Reward = new ContestReward() { HardCurrency = 700, SoftCurrency = 250 } },
                new ContestRewardDescription() { RankMin = 4, RankMax = 8, Reward = new ContestReward() { HardCurrency = 100, SoftCurrency = 50 } }
            }
        };

        _contestData = showroomData;

        _detailsButton.OnClickAsObservable().Subscribe(_ => {
            MenuStack.PushMenu("Popups/ContestDetailsPopup", ContestData, false);
        }).AddTo(Disposables);
        _titleTopTitleText.text = ContestData.Name;
        _titleTopDescText.text = ContestData.Description;
        UpdateBackground(ContestData.BackgroundUrl, ContestData.BackgroundImagePath);
    }

    private void UpdateContestData() {
        // Swapping the disposable first cancels earlier click handlers and any background load
        // still pending for the previous contest.
        Disposables = new CompositeDisposable();

        UpdateButtons();

		// Handlers read ContestData when clicked, so they act on the data current at that moment.
		_joinButton.OnClickAsObservable().Subscribe(_ => {
            ContestManager.StartParticipatingInEvent(ContestData.Id);
        }).AddTo(Disposables);

        _detailsButton.OnClickAsObservable().Subscribe(_ => {
	        MenuStack.PushMenu("Popups/ContestDetailsPopup", ContestData, false);
        }).AddTo(Disposables);

        // With no data both texts are hidden through AssignText's empty-key rule, and the
        // background is left as it was.
        if (ContestData == null) {
            AssignText(_titleTopTitleText, string.Empty);
            AssignText(_titleTopDescText, string.Empty);
        }
        else {
            AssignText(_titleTopTitleText, ContestData.Name);
            AssignText(_titleTopDescText, ContestData.Description);
            UpdateBackground(ContestData.BackgroundUrl, ContestData.BackgroundImagePath);
        }
    }

    /// <summary>
    /// Join is shown only for a started contest the player hasn't joined, details for any non-null
    /// contest. The timer calls this too, so join appears within about a second of the start time.
    /// </summary>
    private void UpdateButtons() {
        _joinButton.gameObject.SetActive(ContestData != null && 
            !ContestData.IsParticipating && ContestData.IsStarted());
        _detailsButton.gameObject.SetActive(ContestData != null);
    }

    /// <summary>
    /// Loops once a second until OnDestroy sets the flag; OnDisable also stops it, and OnEnable
    /// starts a fresh one.
    /// </summary>
    private IEnumerator UpdateTimerRoutine() {
        while (!_destroyed) {
            UpdateTimer();
            yield return new WaitForSeconds(1f);
        }
    }

    private void OnEnable() {
        _destroyed = false;
        StartCoroutine(UpdateTimerRoutine());
    }

    private void OnDisable() {
        StopAllCoroutines();
    }

    private void UpdateTimer() {
        UpdateButtons();
        if (ContestData == null) {
            _timerText.SetText(string.Empty);
            return;
        }

        // Three states: before the start it shows time until start, while running time until end,
        // and after the end the localized ended text.
        if (!ContestData.IsStarted()) {
            var tillStart = ContestData.TillStart();
            _timerText.SetText(LocalizationManager.Localize("event_startsTime", LocalizationManager.ToFullReadableString(tillStart)));
        } else if (!ContestData.IsEnded()) {
            var tillEnd = ContestData.TillEnd();
            _timerText.SetText(LocalizationManager.Localize("event_endsTime", LocalizationManager.ToFullReadableString(tillEnd)));
        }
        else {
            // Passed as a key, so AssignText localizes it and shows the timer text again if it was
            // hidden.
            AssignText(_timerText, "event_ended");
        }
    }

    private void ObtainRewards() {
        
    }

    private void UpdateBackground(string url, string imagePath) {
        if (_background.IsNull()) return;
        // A non-empty URL wins over the resource path; the sprite is cleared first so the old
        // image isn't shown while the download runs.
        if (!string.IsNullOrEmpty(url)) {
            _background.sprite = null;
            WebImageManager.GetImage(url).Subscribe(texture => {
                //Assuming that giant contests will have just one type of background sprite
                Rect requirement = _background.gameObject.GetRectTransform().rect;
                // Crops from the texture origin to the smaller of texture and rect size, e.g. a
                // 1024x512 texture in an 800x600 rect gives an 800x512 sprite, pivoted at its
                // corner.
                Rect actualRect = new Rect(0f, 0f, Mathf.Min(texture.width, requirement.size.x), Mathf.Min(texture.height, requirement.size.y));
                _background.sprite = Sprite.Create(texture, actualRect, Vector2.zero);
            }).AddTo(Disposables);
        } else if (!string.IsNullOrEmpty(imagePath)) {
            // The load is tied to Disposables, so a data change before it completes drops its
            // result.
            ResourceManager.LoadAssetAsync<Sprite>(imagePath).Subscribe(sprite => {
                _background.sprite = sprite;
            }).AddTo(Disposables);
        }
    }

    private void AssignText(TextMeshProUGUI text, string locKey) {
        if(text.IsNull()) return;
        // An empty key hides the whole text object instead of showing an empty string; a later
        // non-empty key shows it again.
        if (string.IsNullOrEmpty(locKey)) {
            text.gameObject.SetActive(false);
            return;
        }
        text.gameObject.SetActive(true);
        text.text = Localize(locKey);
    }

    private string Localize(string locKey) {
        return LocalizationManager.Localize(locKey);
    }

    private void OnDestroy() {
        // Assigning null through the setter disposes the current subscriptions; the flag also ends
        // the timer loop.
        Disposables = null;
        _destroyed = true;
    }

    /// <summary>
    /// The setter disposes the previous composite when it is still alive, then stores the new
    /// value.
    /// </summary>
    private CompositeDisposable Disposables {
        get { return _disposables; }
        set {
            if (_disposables.IsAlive())
                _disposables.Dispose();
            _disposables = value;
        }
    }
}
