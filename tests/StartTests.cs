// The start: the boot job through the host's own setup, from an empty data folder to the ready front end, and
// the maintenance path that stops it.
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

public class StartTests : PlayerLoopTest
{
    [Fact]
    public void BootReachesTheReadyFrontEnd()
    {
        BootToFrontEnd();
        Assert.NotNull(Resolve<IInstanceProvider>().Get<IFrontEndGameState>());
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
