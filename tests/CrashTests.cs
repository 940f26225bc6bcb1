// Crash capture and restart: an uncaught exception is reported, the game reboots (a new project context,
// scene 0) and the boot tells the player with the restart popup.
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
        SmartConsole.ExecuteLine("throw");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Boot", 5));
        Assert.NotSame(before, ProjectContext.Instance);
        Assert.True(RunUntil(() => Shows("Something Went Wrong"), 5));
    }
}
