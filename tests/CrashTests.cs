// Job 4, crash capture and restart: an uncaught exception is reported, the game reboots (a new project context,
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
        using (var log = new LogCapture())
        {
            SmartConsole.ExecuteLine("throw");
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Boot", 5));
            // The error report went to the host's dead local proxy, not to the reporter's site.
            Assert.True(log.Has("127.0.0.1:9"));
        }
        Assert.NotSame(before, ProjectContext.Instance);
        Assert.True(RunUntil(() => Shows("Something Went Wrong"), 5));
    }
}
