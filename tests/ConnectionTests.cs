// Connection loss: the front end's pings (NetworkController) count a lost connection and tell the player;
// its watchdog tells the player when the session ends with no network instead of signing in again.
using GameSparks.Core;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static OnScreen;

public class ConnectionTests : PlayerLoopTest
{
    [Fact]
    public void MissedPingsAndALostNetworkAreShown()
    {
        BootToFrontEnd();
        Assert.False(Shows("No Network Connection"));
        SmartConsole.ExecuteLine("setdisconnect");
        Assert.True(RunUntil(() => Shows("No Network Connection"), 10));

        Player.InternetReachability = NetworkReachability.NotReachable;
        SmartConsole.ExecuteLine("disconnect");
        Assert.True(RunUntil(() => Shows("No Internet Connection"), 6));
        Assert.False(GS.Authenticated);
    }

    public override void Dispose()
    {
        Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        base.Dispose();
    }
}
