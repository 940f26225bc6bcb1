// Localization: the strings of the device's language; Spanish is the Latin American file outside the EU (the
// stand-in server's country is US) unless the console picks Spain's; cheat.toggleLocMarks restarts with marks.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class LocalizationTests : PlayerLoopTest
{
    [Fact]
    public void SpanishStringsFollowTheRegionAndTheConsole()
    {
        Player.SystemLanguage = SystemLanguage.Spanish;
        BootToFrontEnd();
        Assert.Equal("Spanish_LATAM", PlayerPrefs.GetString("spanish"));
        Assert.Equal("Reinicio (Latinoamérica)", Resolve<ILocalizationManager>().Localize("error_restart_title"));

        SmartConsole.ExecuteLine("ES");
        Assert.Equal("Spanish_ES", PlayerPrefs.GetString("spanish"));
        SmartConsole.ExecuteLine("cheat.toggleLocMarks");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Boot", 5), "no restart");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "FrontendGameStateScene", 30));
        var strings = Resolve<ILocalizationManager>();
        Assert.Equal("*Reinicio (España)", strings.Localize("error_restart_title"));
        Assert.Equal("!no_such_key", strings.Localize("no_such_key"));
    }

    public override void Dispose()
    {
        Player.SystemLanguage = SystemLanguage.English;
        LocalizationManager.debug = false;
        base.Dispose();
    }
}
