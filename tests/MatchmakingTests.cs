// Matchmaking and spectating. The stand-in server never finds an opponent (MatchNotFoundMessage 10 s
// after a MatchmakingRequest) and keeps no pending match, so these are the searches' ends the game can reach here.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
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
    public void SpectateWithoutAPendingMatchJoinsNothingAndTheGameRestarts()
    {
        BootNamed();
        SmartConsole.ExecuteLine("startSpectator");
        BattleIntroController intro = null;
        Assert.True(RunUntil(() => Menus.CurrentMenu != null && (intro = Menus.CurrentMenu.GetComponent<BattleIntroController>()) != null, 5), "no spectator intro");
        Assert.Equal("Joining as a spectator...", Find<TMPro.TextMeshProUGUI>(intro, "Searching").text);
        Assert.Null(Resolve<IPendingMatchManager>().CurrentPendingMatch.Value);

        // The search reads the missing match's id; the exception handler restarts the game and says so.
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Boot", 10), "the game did not restart");
        Assert.Contains("Something Went Wrong", Texts(Shown<InfoController>(Popups)));
    }

    /// <summary>A named player past the AI matches, at the medal count given to the console, presses the battle button.</summary>
    BattleIntroController SearchPvp(string medals)
    {
        BootNamed();
        PlayerPrefs.SetInt("AiMatchCount", 3);
        SmartConsole.ExecuteLine(medals);
        Resolve<IInstanceProvider>().Get<IFrontEndGameState>().BattleButton.onClick.Invoke();
        return Shown<BattleIntroController>(Menus);
    }

    static string[] Texts(Component menu) => menu.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray();
}
