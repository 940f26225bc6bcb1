// Job 3, connection loss: the front end's pings (NetworkController) count a lost connection and tell the player.
using System.Linq;
using TMPro;
using UnityEngine.StandIn;
using Xunit;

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

    static bool Shows(string text) { return UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Any(t => t.text == text); }
}
