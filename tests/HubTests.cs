// The front-end hub (job 9) and the post-battle notices it shows on return (job 10).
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
        var hub = Resolve<IInstanceProvider>().Get<IFrontEndGameState>();
        Assert.Equal(2, hub.CurrentPage);
        hub.GoToScreen3(true);
        Assert.Equal(3, hub.CurrentPage);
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
}
