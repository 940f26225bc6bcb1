// Job 3, connection loss: the front end's pings (NetworkController) count a lost connection and tell the player.
using UnityEngine.StandIn;
using Xunit;
using static OnScreen;

public class ConnectionTests : PlayerLoopTest
{
    [Fact]
    public void MissedPingsShowTheConnectionLostPopup()
    {
        BootToFrontEnd();
        Assert.False(Shows("No Network Connection"));

        SmartConsole.ExecuteLine("setdisconnect");
        Assert.True(RunUntil(() => Shows("No Network Connection"), 10));
    }
}
