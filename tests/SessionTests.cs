// Job 2, backend sign-in and session: the device sign-in makes a new player once and the same player on later runs;
// the console's login and disconnect. (The client version check is not reached: the stand-in server always requires
// 0.0.0 and reads nothing that could make it ask for more.)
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
    public void ConsoleDisconnectEndsTheSessionAndLoginFallsBackToTheDevice()
    {
        BootToFrontEnd();
        var userId = Resolve<IAuthentication>().UserId;
        using (var log = new LogCapture())
        {
            SmartConsole.ExecuteLine("disconnect");
            Assert.True(RunUntil(() => log.Has("Application was disconnected. Authenticated = False"), 1));

            // No account has a password, so the server refuses it and the game signs in with the device again.
            SmartConsole.ExecuteLine("login someone secret");
            Assert.True(RunUntil(() => GS.Authenticated, 0.5f));
            Assert.True(log.Has("Login failed, switching to AuthenticateDevice"));
            Assert.Equal(userId, Resolve<IAuthentication>().UserId);
        }
    }

    string SignInWithAiMatchCount2()
    {
        Boot();
        PlayerPrefs.SetInt("AiMatchCount", 2);
        Assert.True(RunUntil(() => GS.Authenticated && Resolve<IAuthentication>().UserId != null, 30), "no sign-in");
        return Resolve<IAuthentication>().UserId;
    }
}
