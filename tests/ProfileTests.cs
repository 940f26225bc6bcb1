// The player's profile: the display name, progression and currencies.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ProfileTests : FrontEndTest
{
    [Fact]
    public void NamePromptRefusesAnEmptyNameAndASymbolAndTakesAValidOne()
    {
        BootToFrontEnd();
        var account = Resolve<IGameSparksManager>();
        Assert.False(account.IsValidDisplayName);
        var prompt = Shown<PromptNameMenuController>(Menus);

        foreach (var (name, refusal) in new[] { ("", "That name is too short."), ("Tester!", "Names may only use letters and numbers.") })
        {
            EnterName(prompt, name);
            Assert.Equal(refusal, Message(Shown<InfoController>(Popups)));
            Player.Tap(Vector2.zero);
            Assert.True(RunUntil(() => Idle(Popups), 5));
        }
        Assert.False(account.IsValidDisplayName);

        EnterName(prompt, "Tester");
        Assert.True(RunUntil(() => Idle(Menus) && Idle(Popups), 5));
        Assert.True(account.IsValidDisplayName);
        Assert.Equal("Tester", account.DisplayName);
    }

    [Fact]
    public void XpLevelsThePlayerUpAndTheHudShowsLevelXpTrophiesAndGold()
    {
        BootNamed();
        var levels = Resolve<IPlayerLevelManager>();
        var medals = Resolve<IMedalsManager>();
        var currency = Resolve<ICurrencyManager>();
        Assert.Equal("1", Hud("Level/Text"));

        levels.AwardPlayerXp(130);
        Assert.Equal(1, levels.Level.Value);
        Assert.Equal(30, levels.XP.Value);
        Assert.Equal("2", Hud("Level/Text"));
        Shown<QuestCompletionPopupController>(Popups); // the level quest is done
        Assert.True(TapUntil(() => Idle(Popups), 5));
        Assert.True(RunUntil(() => Hud("XP") == "30/200", 3), "the XP counter shows " + Hud("XP"));

        medals.MedalsCount = 120;
        Assert.Equal(1, medals.MedalsLevel);
        Assert.Equal(180, medals.MedalCountToNextLevel);
        Assert.Equal("120", Hud("Trophies"));
        Assert.Equal("Silver", Hud("MedalLevel"));

        currency.CreditSoftCurrency(50, CreditReason.BattleResult);
        Assert.True(RunUntil(() => Hud("Gold") == "100", 3), "the gold counter did not count up"); // and the level quest's 50
        Assert.False(currency.DebitSoftCurrency(110));
        Assert.True(currency.DebitSoftCurrency(70));
        Assert.True(RunUntil(() => Hud("Gold") == "30", 3), "the gold counter did not count down");
    }

    static string Hud(string path) => GameObject.Find("Hud/" + path).GetComponent<TextMeshProUGUI>().text;
}
