// Localization: the strings of the device's language; Spanish is the Latin American file outside the EU (the
// stand-in server's country is US) unless the console picks Spain's for the next start; cheat.toggleLocMarks restarts
// with marks.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class LocalizationTests : FrontEndTest
{
    [Fact]
    public void AnEnglishDeviceShowsEnglishText()
    {
        BootNamed();
        Assert.Equal(("Quit Game", "Are you sure you want to quit the game?"), QuitConfirm());
    }

    [Fact]
    public void SpanishFollowsTheRegionAndTheConsolePicksSpainsForTheNextStart()
    {
        Player.SystemLanguage = SystemLanguage.Spanish;
        BootNamed();
        Assert.Equal("¿Seguro que deseas salir del juego?", QuitConfirm().Item2);

        SmartConsole.ExecuteLine("ES");
        Player.Reset();
        // The app starts again: a new process has the default Spanish name and what PlayerPrefs kept.
        typeof(LocalizationManager).GetField("_spanishString", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "Spanish_LATAM");
        BootToFrontEnd();
        Assert.Equal("¿Seguro que quieres salir del juego?", QuitConfirm().Item2);

        // That boot saved the region's choice again, which the marks' restart loads.
        SmartConsole.ExecuteLine("cheat.toggleLocMarks");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Boot", 5), "no restart");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "FrontendGameStateScene", 30));
        var strings = Resolve<ILocalizationManager>();
        Assert.Equal("*Algo salió mal", strings.Localize("error_restart_title"));
        Assert.Equal("!no_such_key", strings.Localize("no_such_key"));
    }

    /// <summary>The back key's quit confirm on the hub: its title and message, then No.</summary>
    static (string, string) QuitConfirm()
    {
        Wait(4); // the back key counts from the hub's fourth second
        Player.Press(KeyCode.Escape);
        var confirm = Shown<ConfirmController>(Popups);
        var shown = (Find<TextMeshProUGUI>(confirm, "Title").text, Find<TextMeshProUGUI>(confirm, "Message").text);
        Press(confirm, "No");
        Assert.True(RunUntil(() => Idle(Popups), 5));
        return shown;
    }

    public override void Dispose()
    {
        Player.SystemLanguage = SystemLanguage.English;
        LocalizationManager.debug = false;
        base.Dispose();
    }
}
