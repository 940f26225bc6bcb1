// Consent and account status. The stand-in server places every player in the US and bans no one, so the
// boot's EU terms popup and banned popup are not reached by a boot (the pending-terms pref alone does not lead there);
// the terms popup is then pushed as the boot pushes it for an EU player: accepting records consent, denying quits.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class ConsentTests : PlayerLoopTest
{
    [Fact]
    public void AUsPlayerIsNotAskedAndTheTermsPopupRecordsTheAnswer()
    {
        BootToFrontEnd();
        Assert.Equal(0, PlayerPrefs.GetInt("termsOfServicePending"));
        Assert.Null(Object.FindObjectOfType<TermsOfServicePopupController>());
        Assert.Null(Object.FindObjectOfType<BannedPopupController>());

        var popups = ProjectContext.Instance.Container.ResolveId<IMenuStack>("PopupStack");
        var initial = new TermsOfServicePopupController.TermsOfServiceParams { IsInitial = true };
        popups.PushMenu("Popups/TermsOfServicePopup", initial);
        Press("Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("termsOfServicePending"));
        Assert.True(RunUntil(() => popups.Count == 0 && !popups.Popping, 1));

        popups.PushMenu("Popups/TermsOfServicePopup", initial);
        Press("Deny");
        Press("Ok");
        Assert.True(Player.HasQuit);
    }

    /// <summary>Presses the open popup's button once its handlers are attached (a second after it opens).</summary>
    static void Press(string button)
    {
        RunUntil(() => false, 1.5f);
        var popup = Object.FindObjectOfType<TermsOfServicePopupController>();
        popup.GetComponentsInChildren<Button>().Single(b => b.name == button).onClick.Invoke();
    }
}
