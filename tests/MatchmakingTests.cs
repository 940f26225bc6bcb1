// Matchmaking and spectating. The stand-in server never finds an opponent (MatchNotFoundMessage 10 s
// after a MatchmakingRequest), so these are the searches' ends the game can reach here; a spectator joins the live
// match it holds for Moss, which the real-time stand-in replays from its recorded log.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchmakingTests : FrontEndTest
{
    [Fact]
    public void PvpSearchFindsNoOpponentAndShowsNotFound()
    {
        var intro = SearchPvp("medals 1000");
        Assert.Equal("Searching for an opponent...", Find<TMPro.TextMeshProUGUI>(intro, "Searching").text);
        Assert.False(Resolve<CurrentMatchParameters>().SinglePlayer);

        Assert.True(RunUntil(() => Popups.CurrentMenu != null, 15), "no popup");
        var notFound = Shown<InfoController>(Popups);
        Assert.Contains("No Match Found", Texts(notFound));
        Assert.True(RunUntil(() => Idle(Menus), 5), "the intro did not close");
        Assert.Equal("FrontendGameStateScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CancelWaitsForTheSearchToEndAndReturnsToTheFrontEnd()
    {
        Press(SearchPvp("medals 1000"), "Cancel");
        Assert.Contains("Cancel Search", Texts(Shown<InfoController>(Popups)));
        Assert.True(RunUntil(() => Idle(Menus) && Idle(Popups), 15), "the search did not end");
        Wait(4);
        Assert.True(Idle(Popups));
        Assert.Equal("FrontendGameStateScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SpectateOnAnInBattleRowReplaysItsMatchAndTheExitReturnsToTheFrontEnd()
    {
        BootNamed();
        using (var log = new LogCapture())
        {
            var rows = WorldRowsWithMossInBattle();
            Assert.False(Find<Button>(rows[0], "Spectate").interactable || Find<Button>(rows[2], "Spectate").interactable);

            Press(rows[1], "Spectate");
            Press(Shown<ConfirmController>(Popups), "Yes");
            Assert.True(RunUntil(() => Resolve<IInstanceProvider>().Get<IMatchTimer>()?.TimeElapsed > 0 && Idle(Menus), 30), "the match was not joined");
            var hud = GameObject.Find("HUDCanvas").transform;
            Assert.False(hud.Find("Abilities").gameObject.activeSelf);
            Assert.Equal("Moss", Find<TMPro.TextMeshProUGUI>(hud, "LocalPanel/Name").text);

            // The recorded match plays fast up to its end, then the clock runs on.
            var state = Resolve<IInstanceProvider>().Get<IBattleState>();
            foreach (var team in new[] { Team.TeamA, Team.TeamB })
            {
                Assert.NotNull(state.HeroForTeam(team));
                Assert.NotNull(state.CoreForTeam(team));
                Assert.NotNull(state.GateForTeam(team, MapSide.ServerSide.Left));
            }
            var timer = Resolve<IInstanceProvider>().Get<IMatchTimer>();
            var elapsed = timer.TimeElapsed;
            Assert.True(RunRealtimeUntil(() => Time.timeScale == 1 && timer.TimeElapsed > elapsed + 1, 10), "the clock did not run");

            Press(hud, "ExitFromSpectator");
            Press(Shown<ConfirmController>(Popups), "Yes");
            Assert.True(RunUntil(() => Hub != null && Idle(Menus), 20), "the front end did not come back");
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void ABattleTapAfterTheVersionFileLosesItsMaintenanceSectionStillOpensTheSearch()
    {
        BootNamed();
        PlayerPrefs.SetInt("AiMatchCount", 3);
        File.WriteAllText(Path.Combine(Root, "versions", "game-assets", "clientVersionServerInfo.json"),
            "{\"Versions\":{\"1.0.0\":{\"server\":\"GAMESPARKS_SERVER_DEVELOP\",\"previewBuild\":\"true\"}}}");
        Hub.BattleButton.onClick.Invoke();
        Shown<BattleIntroController>(Menus);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SpectateOnARowWhoseListWasSwitchedAwayTellsThePlayerIsNotInBattle(bool confirmed)
    {
        BootNamed();
        using (var log = new LogCapture())
        {
            var rows = WorldRowsWithMossInBattle();

            // The status check before the prompt (or after its Yes) is answered; then the network drops and the player
            // switches to the region list, whose first page waits for the network, so Moss is no longer in the panel's rows.
            var asked = SentAll("OnlineStatusManager_GetUsersOnlineStatus").Count();
            Press(rows[1], "Spectate");
            if (confirmed)
            {
                var confirm = Shown<ConfirmController>(Popups);
                asked = SentAll("OnlineStatusManager_GetUsersOnlineStatus").Count();
                Press(confirm, "Yes");
            }
            Assert.True(RunUntil(() => SentAll("OnlineStatusManager_GetUsersOnlineStatus").Count() > asked, 2), "the status was not asked");
            Wait(0.1f);
            UnityEngine.StandIn.Player.InternetReachability = NetworkReachability.NotReachable;
            Switch(Board, "Region", true);

            Assert.Contains("Not in Battle", Texts(Shown<InfoController>(Popups)));
            Assert.False(log.Has("Exception"));
        }
    }

    public override void Dispose()
    {
        UnityEngine.StandIn.Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        base.Dispose();
    }

    /// <summary>A named player past the AI matches, at the medal count given to the console, presses the battle button.</summary>
    BattleIntroController SearchPvp(string medals)
    {
        BootNamed();
        PlayerPrefs.SetInt("AiMatchCount", 3);
        SmartConsole.ExecuteLine(medals);
        Hub.BattleButton.onClick.Invoke();
        return Shown<BattleIntroController>(Menus);
    }

    /// <summary>Opens the leaderboard's world list and waits for its three rows, Moss's second and in battle.</summary>
    static LeaderboardEntryPanel[] WorldRowsWithMossInBattle()
    {
        Tab("Leaderboard");
        var board = Board;
        board.Find("World").GetComponent<Toggle>().isOn = true;
        LeaderboardEntryPanel[] rows = null;
        Assert.True(RunUntil(() => (rows = board.GetComponentsInChildren<LeaderboardEntryPanel>()).Length == 3 && Find<Button>(rows[1], "Spectate").interactable, 5), "Moss is not shown in battle");
        return rows;
    }

    static Transform Board => GameObject.Find("Pages/Leaderboard").transform.Find("Board");

    static string[] Texts(Component menu) => menu.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray();
}
