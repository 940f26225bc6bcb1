// The base of every test that runs the game: the host's own setup (Host.Program.Prepare: data folder, hosts, scenes) in
// a temp folder of the test's, a fixed time step and random seed, and frames stepped until a condition holds. The engine is static, so
// these tests share one collection that runs alone, and each starts from Player.Reset.
using System;
using System.IO;
using System.Threading;
using UniRx;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

[CollectionDefinition("Player loop", DisableParallelization = true)]
public class PlayerLoopCollection
{
}

[Collection("Player loop")]
public abstract class PlayerLoopTest : IDisposable
{
    protected const int kSecond = 30;
    protected readonly string Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected PlayerLoopTest()
    {
        Player.Reset();
        Player.FixedStep = 1f / kSecond;
        Player.LogToConsole = false;
        UnityEngine.Random.InitState(1);
    }

    public virtual void Dispose()
    {
        Player.Reset();
        Directory.Delete(Root, true);
    }

    /// <summary>Starts the player as the host does, with a version file that names the server and its maintenance flag.</summary>
    protected void Boot(string maintenanceMode = "False")
    {
        var versions = Path.Combine(Root, "versions");
        Directory.CreateDirectory(Path.Combine(versions, "game-assets"));
        File.WriteAllText(Path.Combine(versions, "game-assets", "clientVersionServerInfo.json"),
            "{\"Versions\":{\"1.0.0\":{\"server\":\"GAMESPARKS_SERVER_DEVELOP\",\"previewBuild\":\"true\"}}," +
            "\"MaintenanceMode\":{\"GAMESPARKS_SERVER_DEVELOP\":\"" + maintenanceMode + "\"}}");
        Host.Program.Prepare(Path.Combine(Root, "data"), versions);
        SceneManager.LoadScene(0);
    }

    /// <summary>Boots into the front end and waits for its FrontEndReadySignal.</summary>
    protected void BootToFrontEnd()
    {
        Boot();
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "FrontendGameStateScene", 60), "the front end did not load");
        var ready = false;
        Resolve<FrontEndReadySignal>().AsObservable.Subscribe(_ => ready = true);
        Assert.True(RunUntil(() => ready, 30), "the front end did not get ready");
    }

    protected static T Resolve<T>() { return ProjectContext.Instance.Container.Resolve<T>(); }

    /// <summary>Runs frames until done holds, at most the given game seconds; true when it held.</summary>
    protected static bool RunUntil(Func<bool> done, float seconds)
    {
        for (var frame = 0; frame < seconds * kSecond; frame++)
        {
            Player.RunFrame();
            Thread.Sleep(1); // the web transfers run on threads of their own
            if (done()) return true;
        }
        return false;
    }
}
