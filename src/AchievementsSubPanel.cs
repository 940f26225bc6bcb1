/*
 * Keeps a scrollable board of achievement rows in step with the achievement manager. When the data
 * cache, localization and achievement manager have all reported ready, it finds one child row per
 * achievement id in the data table under the scroll view's content, draws each row, and then
 * subscribes to the manager's approved and rejected upgrade streams. An approved upgrade redraws
 * that row: title, description, level markers, rewards, progress fill and counter, plus fireworks
 * and a sound when the fortress page is current. Clicks pass an id to the manager, and every
 * subscription lives in one disposable set that is released on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using TMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

public class AchievementsSubPanel : MonoBehaviour
{
    [SerializeField] private string _fireworkAudioBlockPath;
    [SerializeField] private string _rejectionAudioBlockPath;

    private Transform _parentTransform;
    /// <summary>
    /// Keyed by achievement id and filled in InitializeObjects. The upgrade handlers index it
    /// directly, so an id that is not in the data table throws KeyNotFoundException instead of
    /// reaching the null check.
    /// </summary>
    private Dictionary<string, GameObject> _achievementObjects;
    private CompositeDisposable _disposables;

    #region Zenject Dependencies
    [Inject] private IAchievementManager AchievementManager;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IUpdateManager UpdateManager;
    [Inject] private IFrontEndGameState FrontEndGameState;
    [Inject] private IAudioManager AudioManager;
    #endregion
    public void OnClick(string achievementId)
    {
        // Nothing is redrawn here. The manager's answer arrives later through the approved or
        // rejected stream subscribed in OnInject.
        AchievementManager.UpgradeAchievement(achievementId);
    }

    private void InitializeObjects()
    {
        // The hierarchy path is fixed. If any part is renamed, Find returns null and the next Find
        // throws.
        _parentTransform = transform.Find("AchievementsboardScrollView").Find("Viewport").Find("Content");

        _achievementObjects = new Dictionary<string, GameObject>();
        AchievementDataTable achievementDataTable = FortressDataCache.GetTable<AchievementDataTable>();
        string[] achievementIds = achievementDataTable.Keys.ToArray();
        foreach (string achievementId in achievementIds)
        {
            // Every key in the data table needs a child with exactly that name under Content.
            // Otherwise Find returns null and reading gameObject throws.
            GameObject achievementObject = _parentTransform.Find(achievementId).gameObject;
            _achievementObjects.Add(achievementId, achievementObject);

            // The approval handler is reused to draw each row's starting state. If the fortress
            // page is already current, this also plays the fireworks for every row.
            OnUpgradeApproved(achievementId);
        }
    }

    private void OnUpgradeApproved(string achievementId)
    {
        int potential = AchievementManager.GetAchievementPotential(achievementId);
        int level = AchievementManager.GetAchievementLevel(achievementId);

        AchievementDataTable achievementDataTable = FortressDataCache.GetTable<AchievementDataTable>();
        AchievementData data = achievementDataTable.GetValue(achievementId);

        GameObject achievementObject = _achievementObjects[achievementId];
        if (achievementObject.IsNull())
        {
            Debug.LogError("AchievementObject missing :: " + achievementId);
            return;
        }

        string title = LocalizationManager.Localize(data.achievementTitleLocKey);
        string description = LocalizationManager.Localize(data.achievementDescriptionLocKey);

        int required = 0;
        int rewardXP = 0;
        int rewardHC = 0;

        // Once the level reaches the end of the per-level arrays, required and both rewards stay
        // 0. For example, with five entries and level 5, nothing is read.
        if (data.amountRequired.Length > level)
        {
            required = data.amountRequired[level];
            rewardXP = data.rewardXP[level];
            rewardHC = data.rewardHC[level];
        }

        achievementObject.transform.Find("Title").GetComponent<TextMeshProUGUI>().SetText(title);
        achievementObject.transform.Find("Description").GetComponent<TextMeshProUGUI>().SetText(description);

        Transform levelObjectsTransform = achievementObject.transform.Find("Level");
        bool previousEnabled = false;
        // The Level container holds five pairs of children: even index at i*2, odd index at i*2+1.
        // With level 2, slots 0 and 1 show their odd child. Slot 2 shows its even child only if
        // CanUpgradeAchievement is true. Slots 3 and 4 show nothing. Because previousEnabled is
        // true at i == level whenever level > 0, only the current slot can light its even child.
        for (int i = 0; i < 5; i++)
        {
            GameObject filledObject = levelObjectsTransform.GetChild(i * 2).gameObject;
            GameObject unFilledObject = levelObjectsTransform.GetChild(i * 2 + 1).gameObject;

            if (i < level)
            {
                filledObject.SetActive(false);
                unFilledObject.SetActive(true);
                previousEnabled = true;
            }
            else
            {
                filledObject.SetActive((i == 0 || previousEnabled) && i == level && AchievementManager.CanUpgradeAchievement(achievementId));
                unFilledObject.SetActive(false);
                previousEnabled = false;
            }
        }

        Transform counterTextObjectTransform = achievementObject.transform.Find("CounterText");
        // Level 5 or more counts as complete. The complete toggle replaces the reward info, and
        // the counter is hidden.
        if (level >= 5)
        {
            achievementObject.transform.Find("CompleteToggle").gameObject.SetActive(true);
            achievementObject.transform.Find("RewardInfo").gameObject.SetActive(false);

            counterTextObjectTransform.gameObject.SetActive(false);
        }
        else
        {
            achievementObject.transform.Find("RewardInfo").gameObject.SetActive(true);
            achievementObject.transform.Find("CompleteToggle").gameObject.SetActive(false);

            counterTextObjectTransform.gameObject.SetActive(true);
        }

        Transform rewardInfoTransform = achievementObject.transform.Find("RewardInfo");
        rewardInfoTransform.Find("MedalAmount Text").GetComponent<TextMeshProUGUI>().SetText("" + rewardXP);
        rewardInfoTransform.Find("GemAmount Text").GetComponent<TextMeshProUGUI>().SetText("" + rewardHC);

        // When required is 0 the ratio is infinity, or NaN if potential is also 0. Both fail the <
        // 1 test below, so the fill is set to 1.
        float fillAmount = (float)potential / (float)required;
        Image imageFill = achievementObject.transform.Find("Fill Area").Find("Fill").GetComponent<Image>();
        if (imageFill != null)
        {
            imageFill.fillAmount = fillAmount < 1 ? fillAmount : 1;
        }
        
        // Player-level achievements show both numbers shifted by one. For example, potential 3 and
        // required 9 display as "4/10", while other types display "3/9".
        string levelProgressText = data.achievementType == AchievementType.EarnPlayerLevels ? "" + (potential + 1) + "/" + (required + 1) : "" + potential + "/" + required;
        counterTextObjectTransform.Find("CounterText").GetComponent<TextMeshProUGUI>().SetText(levelProgressText);

        // The sound and particle effect run only while the fortress page is the current page. This
        // includes the first draw from InitializeObjects.
        if (FrontEndGameState.CurrentPage == (int)ScreenPage.Fortress)
        {
            AudioManager.PlaySFX(_fireworkAudioBlockPath);
            achievementObject.transform.Find("FX_Placement").Find("UI_Achievement_Fireworks").GetComponent<ParticleSystem>().Play();
        }
    }

    private void OnUpgradeRejected(string achievementId)
    {
        GameObject achievementObject = _achievementObjects[achievementId];
        if (achievementObject.IsNull())
        {
            Debug.LogError("AchievementObject missing :: " + achievementId);
            return;
        }
    }

    #region Zinject Lifecycle events
    [Inject]
    private void OnInject() {
        gameObject.SetActive(true);

        _disposables = new CompositeDisposable();

        Observable.WhenAll(FortressDataCache.WhenReady(), LocalizationManager.WhenReady(), AchievementManager.WhenReady()).Subscribe(_ => {
            InitializeObjects();

            AchievementManager.ObserveUpgradeApproved()
                .Subscribe(achievementId => OnUpgradeApproved(achievementId))
                .AddTo(_disposables);

            AchievementManager.ObserveUpgradeRejected()
                .Subscribe(achievementId => OnUpgradeRejected(achievementId))
                .AddTo(_disposables);
        }).AddTo(_disposables);

        // Done
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // The null check covers an object destroyed before injection ran OnInject.
        if(_disposables != null) {
            _disposables.Dispose();
        }
    }
    #endregion
}
