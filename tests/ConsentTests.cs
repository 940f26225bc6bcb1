// Consent and account status. A US player is not asked; the stand-in server gives a player the country in its stored
// data, and the boot asks an EU player for consent with the terms popup: denying quits, accepting records consent and
// the boot goes on to the front end.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class ConsentTests : PlayerLoopTest
{
    [Fact]
    public void AnEuPlayerIsAskedAtBootAndTheTermsPopupRecordsTheAnswer()
    {
        BootToFrontEnd();
        Assert.Null(Object.FindObjectOfType<TermsOfServicePopupController>());
        Assert.Null(Object.FindObjectOfType<BannedPopupController>());

        var file = Directory.GetFiles(Path.Combine(Root, "data", "StandInServer")).Single();
        var player = JObject.Parse(File.ReadAllText(file));
        player["country"] = "DE";
        File.WriteAllText(file, player.ToString());

        Player.Reset();
        Boot();
        Press("Deny");
        Assert.True(OnScreen.Shows("You need to accept the Terms of Service and the Privacy Policy to play."), "the denial says nothing");
        Press("Ok");
        Assert.True(Player.HasQuit);
        Assert.Equal(0, PlayerPrefs.GetInt("termsOfServicePending"));

        Player.Reset();
        Boot();
        Press("Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("termsOfServicePending"));
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "FrontendGameStateScene", 30), "the boot did not go on");
    }

    /// <summary>Presses the terms popup's button once the popup is up and its handlers are attached (a second after it opens).</summary>
    static void Press(string button)
    {
        Assert.True(RunUntil(() => Object.FindObjectOfType<TermsOfServicePopupController>() != null, 30), "no terms popup");
        RunUntil(() => false, 1.5f);
        var popup = Object.FindObjectOfType<TermsOfServicePopupController>();
        popup.GetComponentsInChildren<Button>().Single(b => b.name == button).onClick.Invoke();
    }
}
