// The player's profile: the display name (job 11) and progression and currencies (job 33).
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ProfileTests : FrontEndTest
{
    [Fact]
    public void NamePromptRefusesAShortNameAndTakesAValidOne()
    {
        BootToFrontEnd();
        var account = Resolve<IGameSparksManager>();
        Assert.False(account.IsValidDisplayName);
        var prompt = Shown<PromptNameMenuController>(Menus);

        EnterName(prompt, "ab");
        Assert.Equal("display_name_too_short", Message(Shown<InfoController>(Popups)));
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups), 5));

        EnterName(prompt, "Tester");
        Assert.True(RunUntil(() => Idle(Menus) && Idle(Popups), 5));
        Assert.True(account.IsValidDisplayName);
        Assert.Equal("Tester", account.DisplayName);
    }
}
