// The start (issue 9): the boot job through the host's own setup, from an empty data folder to the ready front end, and
// the maintenance path that stops it. The engine is static, so these tests share one collection that runs alone.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

[CollectionDefinition("Player loop", DisableParallelization = true)]
public class PlayerLoopCollection
{
}

[Collection("Player loop")]
public class StartTests : IDisposable
{
    const int kSecond = 30;
    readonly string _root = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

    public StartTests()
    {
        Player.Reset();
        Player.FixedStep = 1f / kSecond;
        Player.LogToConsole = false;
    }

    public void Dispose()
    {
        Player.Reset();
        Directory.Delete(_root, true);
    }

    void Boot(string maintenanceMode)
    {
        var versions = Path.Combine(_root, "versions");
        Directory.CreateDirectory(Path.Combine(versions, "game-assets"));
        File.WriteAllText(Path.Combine(versions, "game-assets", "clientVersionServerInfo.json"),
            "{\"Versions\":{\"1.0.0\":{\"server\":\"GAMESPARKS_SERVER_DEVELOP\",\"previewBuild\":\"true\"}}," +
            "\"MaintenanceMode\":{\"GAMESPARKS_SERVER_DEVELOP\":\"" + maintenanceMode + "\"}}");
        Host.Program.Prepare(Path.Combine(_root, "data"), versions);
        SceneManager.LoadScene(0);
    }

    static bool RunUntil(Func<bool> done, int seconds)
    {
        for (var frame = 0; frame < seconds * kSecond; frame++)
        {
            Player.RunFrame();
            Thread.Sleep(1); // the web transfers run on threads of their own
            if (done()) return true;
        }
        return false;
    }

    [Fact]
    public void BootReachesTheReadyFrontEnd()
    {
        Boot("False");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "FrontendGameStateScene", 60));

        var ready = false;
        ProjectContext.Instance.Container.Resolve<FrontEndReadySignal>().AsObservable.Subscribe(_ => ready = true);
        Assert.True(RunUntil(() => ready, 30));
        Assert.NotNull(ProjectContext.Instance.Container.Resolve<IInstanceProvider>().Get<IFrontEndGameState>());
    }

    [Fact]
    public void MaintenanceShowsItsPopupAndStopsTheBoot()
    {
        Boot("True");
        // The server a previous run chose; without it the first run restarts to switch servers.
        PlayerPrefs.SetString("server", "GAMESPARKS_SERVER_DEVELOP");
        Func<bool> left = () => SceneManager.GetActiveScene().name != "Boot";

        Assert.True(RunUntil(() => left() || UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Any(t => t.text == "SERVER MAINTENANCE"), 30));
        Assert.False(left());
        Assert.False(RunUntil(left, 10));
    }
}
