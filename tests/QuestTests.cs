// Quests and achievements.
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Both tests read the quests and achievements that a newly named player has after BootNamed.
/// </summary>
public class QuestTests : FrontEndTest
{
    [Fact]
    public void TheQuestBoxListsTheQuestsAndACancelStartsTheCooldown()
    {
        BootNamed();
        var quests = Resolve<IQuestManager>();
        Press(Object.FindObjectOfType<FrontendMainPanel>(), "Quests");
        var boxes = Shown<QuestBoxMenuController>(Menus).GetComponentsInChildren<QuestBoxController>();
        // The expected slots are: the first holds the level quest at 0/1 with a cancel button, the
        // second a quest whose amount is 5, and the third is empty and shows NoQuest.
        Assert.Equal("Player Level Up", Find<TextMeshProUGUI>(boxes[0], "Quest/Title").text);
        Assert.Equal("0/1", Find<TextMeshProUGUI>(boxes[0], "Quest/Progress").text);
        Assert.Equal("5", Find<TextMeshProUGUI>(boxes[1], "Quest/Amount").text);
        Assert.True(Find<Transform>(boxes[2], "NoQuest").gameObject.activeSelf);
        Assert.True(Find<Transform>(boxes[0], "Quest/Cancel").gameObject.activeSelf);

        // Cancel sends the quest's id and empties slot 0 in both the panel and the manager. It
        // then starts a cooldown that hides the other cancel buttons, while quest_hero2 stays in
        // slot 1.
        Press(boxes[0], "Quest/Cancel");
        Assert.Equal("quest_level2", Sent("QuestManager_CancelQuest")["questId"]);
        Assert.True(RunUntil(() => Find<Transform>(boxes[0], "NoQuest").gameObject.activeSelf, 1));
        Assert.Null(quests.QuestInSlot(0).Value);
        Assert.True(RunUntil(() => !Find<Transform>(boxes[1], "Quest/Cancel").gameObject.activeSelf, 1), "the cooldown did not hide the cancel buttons");
        Assert.Equal("quest_hero2", quests.QuestInSlot(1).Value);
        // Exactly one cancel request went out for the one press.
        Assert.Single(SentAll("QuestManager_CancelQuest"));

        Press(Menus.CurrentMenu.transform, "Cancel");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the quest box did not close");
    }

    [Fact]
    public void AnAchievementLevelIsClaimedOnlyWhenItsProgressAllowsIt()
    {
        BootNamed();
        var achievements = Resolve<IAchievementManager>();
        var currency = Resolve<ICurrencyManager>();
        // FindObjectsOfTypeAll also returns inactive objects, which is needed because the panel is
        // inactive until the Fortress tab opens.
        var panel = Resources.FindObjectsOfTypeAll<AchievementsSubPanel>().Single();
        Assert.False(panel.gameObject.activeInHierarchy);
        Tab("Fortress");
        const string row = "AchievementsboardScrollView/Viewport/Content/ach_collect";
        Assert.Equal("5/5", Find<TextMeshProUGUI>(panel, row + "/CounterText/CounterText").text);
        Assert.True(Find<Transform>(panel, row + "/Level/Filled0").gameObject.activeSelf);

        // At 5/5 the first press claims level 1. The upgrade is sent, gems reach 3 and XP 10, and
        // the counter moves to 5/20 with Empty0 shown.
        Press(panel, row);
        Assert.Equal("ach_collect", Sent("AchievementManager_UpgradeAchievement")["achievementId"]);
        Assert.Equal(1, achievements.GetAchievementLevel("ach_collect"));
        Assert.Equal(3, currency.HardCurrency.Value);
        Assert.Equal(10, Resolve<IPlayerLevelManager>().XP.Value);
        Assert.Equal("5/20", Find<TextMeshProUGUI>(panel, row + "/CounterText/CounterText").text);
        Assert.True(Find<Transform>(panel, row + "/Level/Empty0").gameObject.activeSelf);

        // At 5/20 a second press changes neither the level nor the gems.
        Press(panel, row);
        Assert.Equal(1, achievements.GetAchievementLevel("ach_collect"));
        Assert.Equal(3, currency.HardCurrency.Value);
    }
}
