using UniRx;
using UnityEngine;
using UnityEngine.UI;

public partial class BattleResultsController
{
    private const string kHeroLevelLocKey = "cardpanel_level";

    /// <summary>
    /// Shows the hero's card count and level, credits the hero XP and fills the bar up to the new
    /// state. A level gained counts for the quests and shows their weapon and chest rewards. The
    /// proceed button follows when other rewards are still to come.
    /// </summary>
    IObservable<Unit> ShowAndApplyHero()
    {
        var decksManager = DecksManagersFactory.Create();
        var heroId = decksManager.GetSelectedHero();
        var initialLevel = decksManager.GetOwnedCardLevel(heroId);
        var initialFraction = Mathf.Min(1f, CardUtility.GetCountRatio(heroId));

        _heroParent.SetActive(true);
        _heroLevel.text = LocalizationManager.Localize(kHeroLevelLocKey, initialLevel + 1);
        _heroCardCount.text = CardUtility.GetCountText(heroId);
        _heroCardChange.text = ValueWithSignPrefix(_battleRewards.heroXp);
        _heroXPImage.fillAmount = initialFraction;

        decksManager.AwardHeroXp(_battleRewards.heroXp);
        var finalLevel = decksManager.GetOwnedCardLevel(heroId);
        if (finalLevel > initialLevel)
        {
            QuestManager.HeroLevelUp();
        }

        return Observable.Concat(
            PlayRewardAudio(),
            CardUtility.LevelUp(_heroXPImage, _heroLevel, kHeroLevelLocKey, _heroCardCount, CardUtility.GetCountText(heroId),
                initialLevel, initialFraction, finalLevel, Mathf.Min(1f, CardUtility.GetCountRatio(heroId))),
            finalLevel > initialLevel ? Observable.Concat(ShowHeroQuestRewardWeapon(), ShowHeroQuestRewardChest()) : Observable.ReturnUnit(),
            ShowProceedButton());
    }

    /// <summary>
    /// The icon pops in from nothing with a victory glow and the gate sound.
    /// </summary>
    IObservable<Unit> BounceGateIcon(Image gateIcon, bool opponent)
    {
        return Observable.Concat(
            Observable.Just(() =>
            {
                gateIcon.gameObject.SetActive(true);
                gateIcon.transform.SetLocalScale(0.0f);
                PlayVictoryGlow(gateIcon.transform, opponent);
                if (!string.IsNullOrEmpty(_victoryGateAudioID))
                {
                    AudioManager.PlaySFX(_victoryGateAudioID, null, 1.0f);
                }
            }),
            Easing.ObservableEase(_standardEaseFunction, _standardEaseTime)
                .Do(f => gateIcon.transform.SetLocalScale(f))
                .AsUnitObservable());
    }
}
