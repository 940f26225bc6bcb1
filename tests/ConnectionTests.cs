// Connection loss: the front end's pings (NetworkController) count a lost connection and tell the player;
// its watchdog tells the player when the session ends with no network, and takes that back and signs in again once
// the network returns.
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
        using var log = new LogCapture();
        Assert.False(Shows("No Network Connection"));
        SmartConsole.ExecuteLine("setdisconnect");
        Assert.True(RunUntil(() => Shows("No Network Connection"), 10));

        Player.InternetReachability = NetworkReachability.NotReachable;
        Assert.False(GS.Available);
        SmartConsole.ExecuteLine("disconnect");
        Assert.True(RunUntil(() => Shows("No Internet Connection"), 6));
        Player.Tap(Vector2.zero);
        RunUntil(() => false, 1);
        Assert.True(Shows("No Internet Connection"));
        Assert.False(GS.Authenticated);

        Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(RunUntil(() => !Shows("No Internet Connection"), 2), "the popup stayed");
        Assert.True(RunUntil(() => GS.Authenticated, 10), "no sign-in once the network was back");
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    public override void Dispose()
    {
        Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        base.Dispose();
    }
}
