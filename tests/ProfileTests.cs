// The player's profile: the display name, progression and currencies.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Each test boots its own player. The first uses BootToFrontEnd so that the name prompt still
/// comes up; the second starts from BootNamed.
/// </summary>
public class ProfileTests : FrontEndTest
{
    [Fact]
    public void NamePromptRefusesAnEmptyNameAndASymbolAndTakesAValidOne()
    {
        BootToFrontEnd();
        var account = Resolve<IGameSparksManager>();
        Assert.False(account.IsValidDisplayName);
        var prompt = Shown<PromptNameMenuController>(Menus);

        // Each refused name shows its reason in an info popup, and a tap at the screen origin
        // dismisses it before the next try. After both tries the account still has no valid name.
        foreach (var (name, refusal) in new[] { ("", "That name is too short."), ("Tester!", "Names may only use letters and numbers.") })
        {
            EnterName(prompt, name);
            Assert.Equal(refusal, Message(Shown<InfoController>(Popups)));
            Player.Tap(Vector2.zero);
            Assert.True(RunUntil(() => Idle(Popups), 5));
        }
        Assert.False(account.IsValidDisplayName);

        // A name of letters only is taken: both stacks empty and the account holds it as its
        // display name.
        EnterName(prompt, "Tester");
        Assert.True(RunUntil(() => Idle(Menus) && Idle(Popups), 5));
        Assert.True(account.IsValidDisplayName);
        Assert.Equal("Tester", account.DisplayName);
    }

    [Fact]
    public void AWinALevelUpAndASpendMoveTheHudsLevelTrophiesAndGold()
    {
        BootNamed();
        // The using declaration keeps the capture until the method returns, so the last assert
        // covers the win, the level up and the upgrade.
        using var log = new LogCapture();
        var medals = Resolve<IMedalsManager>();
        Assert.Equal("1", Hud("Level/Text"));

        // A win's 30 trophies take a player at 90 to the next medal level, which is told, and its 40 gold to the counter.
        SmartConsole.ExecuteLine("medals 90");
        // The asserts give these numbers: 90 + 30 = 120 trophies, medal level 1 named Silver, 180
        // to the next level, and the XP bar back at 0/100.
        Press(WinBattle(), "Continue");
        Assert.Equal("You reached Silver!", Find<TextMeshProUGUI>(Shown<QuestCompletionPopupController>(Popups), "SubTitle").text);
        Assert.True(TapUntil(() => Idle(Popups), 5), "the new rank did not close");
        Assert.Equal(1, medals.MedalsLevel);
        Assert.Equal(180, medals.MedalCountToNextLevel);
        Assert.Equal("120", Hud("Trophies"));
        Assert.Equal("Silver", Hud("MedalLevel"));
        // The gold and gem counters count up over time, so they are polled for up to three seconds
        // instead of being read once.
        Assert.True(RunUntil(() => Hud("Gold") == "40" && Hud("Gems") == "2", 3), "the gold and gem counters did not count up");
        Assert.Equal("0/100", Hud("XP"));

        // A level up completes the level quest, whose 50 gold a tap on its popup takes.
        SmartConsole.ExecuteLine("cheat.levelUpPlayer");
        Assert.Equal("2", Hud("Level/Text"));
        Assert.Equal("Player Level Up", Find<TextMeshProUGUI>(Shown<QuestCompletionPopupController>(Popups), "SubTitle").text);
        Assert.Equal("quest_level2", Sent("QuestManager_CompleteQuest")["questId"]);
        Assert.True(TapUntil(() => Idle(Popups), 5), "the quest completion did not close");
        // 40 gold from the win plus the quest's 50 gives 90.
        Assert.True(RunUntil(() => Hud("Gold") == "90", 3), "the quest's gold was not counted");

        // A card's upgrade spends 20 of it.
        Tab("Decks");
        // Single fails the test if the available cards hold that id zero times or more than once.
        Press(Object.FindObjectOfType<DeckPanel>().transform.Find("Available").GetComponentsInChildren<CardController>().Single(c => c.CardId == "card_ded_deck9"), "Info");
        Press(Shown<CardInfoController>(Menus), "Upgrade");
        // The upgrade's 20 gold takes 90 down to 70.
        Assert.True(RunUntil(() => Hud("Gold") == "70", 3), "the gold counter did not count down");
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    static string Hud(string path) => GameObject.Find("Hud/" + path).GetComponent<TextMeshProUGUI>().text;
}
