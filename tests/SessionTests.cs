// Backend sign-in and session: the device sign-in makes a new player once and the same player on later runs;
// the console's login (refused, so the device signs in again) and disconnect (the front end signs in again). The client
// version check is not reached: the stand-in server always requires 0.0.0 and reads nothing that could ask for more.
using GameSparks.Core;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SessionTests : PlayerLoopTest
{
    [Fact]
    public void DeviceSignInMakesANewPlayerOnceAndTheSamePlayerLater()
    {
        var first = SignInWithAiMatchCount2();
        Assert.False(PlayerPrefs.HasKey("AiMatchCount")); // a new player's tutorial prefs are cleared

        Player.Reset();
        Assert.Equal(first, SignInWithAiMatchCount2());
        Assert.Equal(2, PlayerPrefs.GetInt("AiMatchCount"));
    }

    [Fact]
    public void ConsoleLoginFallsBackToTheDeviceAndDisconnectEndsTheSession()
    {
        BootToFrontEnd();
        var userId = Resolve<IAuthentication>().UserId;
        using (var log = new LogCapture())
        {
            // No account has a password, so the server refuses it and the game signs in with the device again.
            SmartConsole.ExecuteLine("login someone secret");
            Assert.True(RunUntil(() => log.Has("Device Authenticated"), 1));
            Assert.True(log.Has("Login failed, switching to AuthenticateDevice"));
            Assert.Equal(userId, Resolve<IAuthentication>().UserId);

            SmartConsole.ExecuteLine("disconnect");
            Assert.True(RunUntil(() => log.Has("Application was disconnected. Authenticated = False"), 1));
            Assert.True(RunUntil(() => GS.Authenticated, 6)); // the front end's watchdog signs in again
        }
    }

    string SignInWithAiMatchCount2()
    {
        Boot();
        // What an earlier install left on the device, its saved server among it: with no saved server the first run
        // restarts for the server change, and when the version file is read before the sign-in's reply comes (as a warm
        // run can), the restart drops that reply and the sign-in after it no longer finds a new player.
        PlayerPrefs.SetInt("AiMatchCount", 2);
        PlayerPrefs.SetString("server", "GAMESPARKS_SERVER_DEVELOP");
        Assert.True(RunUntil(() => GS.Authenticated && Resolve<IAuthentication>().UserId != null, 30), "no sign-in");
        return Resolve<IAuthentication>().UserId;
    }
}
