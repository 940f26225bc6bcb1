// Crash capture and restart: an uncaught exception is reported, the game reboots (a new project context,
// scene 0) and the boot tells the player with the restart popup; the report sent names the player by his own id.
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using static OnScreen;

public class CrashTests : PlayerLoopTest
{
    [Fact]
    public void AnUncaughtExceptionRebootsAndTheBootShowsTheRestartPopup()
    {
        BootToFrontEnd();
        var before = ProjectContext.Instance;
        var id = Resolve<IAuthentication>().UserId;
        using var log = new LogCapture();
        SmartConsole.ExecuteLine("throw");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Boot", 5));
        Assert.NotSame(before, ProjectContext.Instance);
        Assert.True(RunUntil(() => Shows("Something Went Wrong"), 5));
        Assert.True(log.Has("\"user\":{\"id\":\"" + id + "\""), "the report does not name the player's id");
    }
}
