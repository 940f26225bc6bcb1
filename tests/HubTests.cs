// The front-end hub with its support badge.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from a new player named through BootNamed, on the hub with its menu and popup
/// stacks idle.
/// </summary>
public class HubTests : FrontEndTest
{
    [Fact]
    public void PagesHudAndBackKeyQuitConfirm()
    {
        BootNamed();
        // Page indices follow the tab order, CashShop 0 to Leaderboard 4, so the hub opens on
        // Fight.
        Assert.Equal(2, Hub.CurrentPage);
        Tab("Decks");
        Assert.Equal(3, Hub.CurrentPage);
        // A finger drawn right to left moves to the next page.
        Swipe(900, 100);
        Assert.Equal(4, Hub.CurrentPage);
        Assert.True(GameObject.Find("Tabs/Leaderboard").GetComponent<Toggle>().isOn);
        Swipe(900, 100); // there is no page after the last
        Assert.Equal(4, Hub.CurrentPage);
        // Three swipes left to right take page 4 back to 1, the Fortress page.
        for (var i = 0; i < 3; i++) Swipe(100, 900);
        Assert.Equal(1, Hub.CurrentPage);
        Assert.NotNull(GameObject.Find("Pages/Fortress/Achievements"));
        Assert.Equal("hud_damien", GameObject.Find("Hud/Hero").GetComponent<Image>().sprite.name);

        Wait(4); // the back key counts from the hub's fourth second
        Player.Press(KeyCode.Escape);
        // Declining must close the popup and leave the game running.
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

        // The cast lets Press look up the Settings button under the hub's own transform.
        Press((Component)Hub, "Settings");
        Assert.Equal("2", Find<TextMeshProUGUI>(Shown<SettingsMenuController>(Menus), "Faq/Unread").text);
        Object.FindObjectOfType<HelpshiftManager>().didReceiveUnreadMessagesCount("0");
        Assert.False(badge.gameObject.activeSelf);
    }

    /// <summary>A finger drawn across the middle of the screen from x0 to x1 over four frames.</summary>
    internal static void Swipe(float x0, float x1)
    {
        // The five taps are evenly spaced: Swipe(900, 100) taps at 900, 700, 500, 300 and 100, one
        // frame each.
        for (var i = 0; i <= 4; i++)
        {
            Player.Tap(new Vector2(Mathf.Lerp(x0, x1, i / 4f), 960));
            Player.RunFrame();
        }
        Player.RunFrame();
    }
}
