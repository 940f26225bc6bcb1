// The front-end hub with its support badge, and the post-battle notices it shows on return, and its HUD's gems and XP.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class HubTests : FrontEndTest
{
    [Fact]
    public void PagesHudAndBackKeyQuitConfirm()
    {
        BootNamed();
        Assert.Equal(2, Hub.CurrentPage);
        Tab("Decks");
        Assert.Equal(3, Hub.CurrentPage);
        Swipe(900, 100);
        Assert.Equal(4, Hub.CurrentPage);
        Assert.True(GameObject.Find("Tabs/Leaderboard").GetComponent<Toggle>().isOn);
        Swipe(900, 100); // there is no page after the last
        Assert.Equal(4, Hub.CurrentPage);
        for (var i = 0; i < 3; i++) Swipe(100, 900);
        Assert.Equal(1, Hub.CurrentPage);
        Assert.NotNull(GameObject.Find("Pages/Fortress/Achievements"));
        Assert.Equal("hud_damien", GameObject.Find("Hud/Hero").GetComponent<Image>().sprite.name);

        Wait(4); // the back key counts from the hub's fourth second
        Player.Press(KeyCode.Escape);
        Press(Shown<ConfirmController>(Popups), "No");
        Assert.True(RunUntil(() => Idle(Popups), 5));
        Assert.False(Player.HasQuit);

        Player.Press(KeyCode.Escape);
        Press(Shown<ConfirmController>(Popups), "Yes");
        Assert.True(RunUntil(() => Player.HasQuit, 5));
    }

    [Fact]
    public void TheSupportBadgeShowsUnreadReplies()
    {
        BootNamed();
        var badge = GameObject.Find("Settings").transform.Find("Unread");
        Assert.False(badge.gameObject.activeSelf);
        Object.FindObjectOfType<HelpshiftManager>().didReceiveUnreadMessagesCount("2"); // the support SDK's answer
        Assert.True(badge.gameObject.activeSelf);
        Assert.Equal("2", badge.GetComponent<TextMeshProUGUI>().text);

        Press((Component)Hub, "Settings");
        Assert.Equal("2", Find<TextMeshProUGUI>(Shown<SettingsMenuController>(Menus), "Faq/Unread").text);
        Object.FindObjectOfType<HelpshiftManager>().didReceiveUnreadMessagesCount("0");
        Assert.False(badge.gameObject.activeSelf);
    }

    [Fact]
    public void AQuestCompletionAndARewardChestAreShownOneAfterTheOtherOnReturnFromABattle()
    {
        BootNamed();
        using var log = new LogCapture();
        var decks = Resolve<IDecksManager>();
        var currency = Resolve<ICurrencyManager>();
        Press(WinBattle(), "Continue");
        Assert.True(RunUntil(() => Idle(Menus) && Idle(Popups), 5), "the first win left a notice");

        // The second win's hero cards level the hero up, which completes the hero quest: its reward chest is shown on the
        // results, then the quest and the chest on the front end.
        var results = WinBattle();
        Assert.Equal(1, Find<Transform>(results, "LevelUpChest").childCount);
        Press(results, "Continue");
        var quest = Shown<QuestCompletionPopupController>(Popups);
        Assert.Equal("Hero Level Up", Find<TextMeshProUGUI>(quest, "SubTitle").text);
        Assert.Equal("quest_hero2", Sent("QuestManager_CompleteQuest")["questId"]);
        Assert.True(TapUntil(() => Idle(Popups), 5), "the quest completion did not close");

        var chest = Shown<ChestOpenController>(Menus);
        Assert.True(TapUntil(() => Find<Transform>(chest, "Summary").childCount == 2, 20), "the chest did not show its summary");
        CloseChest(chest);
        Assert.Equal(2 * 40 + 15 - 20, currency.SoftCurrency.Value); // less the hero's upgrade
        Assert.Equal(2 * 2 + 5, currency.HardCurrency.Value);
        Assert.True(RunUntil(() => Hud("Gems") == "9" && Hud("XP") == "0/100", 3), "the HUD shows " + Hud("Gems") + " gems, XP " + Hud("XP"));
        Assert.Equal(3, decks.GetOwnedCardCount("card_ded_deck1"));
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    static string Hud(string path) => GameObject.Find("Hud/" + path).GetComponent<TextMeshProUGUI>().text;

    /// <summary>A finger drawn across the middle of the screen from x0 to x1 over four frames.</summary>
    internal static void Swipe(float x0, float x1)
    {
        for (var i = 0; i <= 4; i++)
        {
            Player.Tap(new Vector2(Mathf.Lerp(x0, x1, i / 4f), 960));
            Player.RunFrame();
        }
        Player.RunFrame();
    }
}
