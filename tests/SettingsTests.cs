// Settings, social account linking, support and FAQ, audio, the currency breakdown shown in Japan.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test opens the settings from the hub through OpenSettings. The tests that cut the network
/// rely on Dispose to turn it back on.
/// </summary>
public class SettingsTests : FrontEndTest
{
    [Fact]
    public void MuteIsSavedWhenTheSettingsCloseAndTheCreditsShow()
    {
        BootNamed();
        var settings = OpenSettings();
        // The Music and Sound toggles are on when muted, as the saved JSON here and the music
        // volume in the later test show.
        Assert.False(Find<Toggle>(settings, "Music").isOn);
        Switch(settings, "Music", true);
        Switch(settings, "Sound", true);
        // Nothing is saved while the settings are open; the save comes on close, so the key is
        // polled after Cancel.
        Assert.Equal("", PlayerPrefs.GetString("AudioManager"));

        Press(settings, "Credits");
        Assert.Equal("credits_text", Find<TextMeshProUGUI>(Shown<CreditsController>(Popups), "Text").text);

        Press(settings, "Cancel");
        Assert.True(RunUntil(() => PlayerPrefs.GetString("AudioManager") != "", 5), "the mute was not saved");
        Assert.Equal("{\"MusicMute\":true,\"SfxMute\":true}", PlayerPrefs.GetString("AudioManager"));
    }

    [Fact]
    public void ARenameClosesTheSettingsAndTheLegalButtonsAnswer()
    {
        BootNamed();
        using (var log = new LogCapture())
        {
            var settings = OpenSettings();
            Press(settings, "Confirm"); // nothing typed: the settings close on the name they had
            Assert.True(RunUntil(() => Idle(Menus), 5), "the settings stayed up");
            // The empty confirm leaves the name that BootNamed gave unchanged.
            Assert.Equal("Tester", Resolve<IGameSparksManager>().DisplayName);
            settings = OpenSettings();
            Type(Find<TMP_InputField>(settings, "Name"), "Tester!");
            Press(settings, "Confirm");
            // Confirm refuses a symbol with the same message as the name prompt, and the settings
            // stay open for the rest of the test.
            Assert.Equal("Names may only use letters and numbers.", Message(Shown<InfoController>(Popups)));
            Player.Tap(Vector2.zero);
            Assert.True(RunUntil(() => Idle(Popups), 5));

            Press(settings, "TermsOfService");
            var terms = Shown<TermsOfServicePopupController>(Popups);
            Assert.False(Find<Transform>(terms, "Deny").gameObject.activeSelf);
            Wait(1.5f); // its buttons answer from its second second
            Press(terms, "Close");
            Assert.True(RunUntil(() => Idle(Popups), 5), "the terms did not close");
            // No result of these two buttons is checked here; the final log check catches an
            // exception or restart they cause.
            Press(settings, "PrivacyPolicy");
            Press(settings, "Licenses");
            Assert.False(Find<Transform>(settings, "Currency").gameObject.activeSelf); // shown in Japan only

            Type(Find<TMP_InputField>(settings, "Name"), "Renamed123456");
            Assert.Equal("That name is too long.", Message(Shown<InfoController>(Popups))); // at the thirteenth key, dropped
            Player.Tap(Vector2.zero);
            Assert.True(RunUntil(() => Idle(Popups), 5));
            Press(settings, "Confirm");
            // Idle(Popups) also waits out the spinner that the rename puts up.
            Assert.True(RunUntil(() => Idle(Menus) && Idle(Popups), 5), "the settings or the spinner stayed up");
            // Renamed123456 has 13 characters; with the thirteenth dropped, Renamed12345 (12
            // characters) is what Confirm saves.
            Assert.Equal("Renamed12345", Resolve<IGameSparksManager>().DisplayName);
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void APlayerInJapanSeesHisBalancesAsFreeCurrency()
    {
        // These balances are written into the saved player file before the second boot, so the
        // popup must show 12 gems and 340 coins.
        BootNamedInJapan(new JObject { { "HardCurrency", 12 }, { "SoftCurrency", 340 } });

        Press(OpenSettings(), "Currency");
        var message = Message(Shown<InfoController>(Popups));
        Assert.Contains("<sprite name=Gem> 12   <sprite name=Coin> 340", message);
        // A second pair of zero amounts is shown beside the saved balances.
        Assert.Contains("<sprite name=Gem> 0   <sprite name=Coin> 0", message);
    }

    [Fact]
    public void TheCurrencyBreakdownAskedWithNoNetworkEndsItsSpinnerAndKeepsTheSettings()
    {
        BootNamedInJapan();

        var settings = OpenSettings();
        using var log = new LogCapture();
        // The network is cut only after the settings are open, so the boot and the menu load
        // normally and only the currency request fails.
        Player.InternetReachability = NetworkReachability.NotReachable;
        Press(settings, "Currency");
        Assert.NotNull(Shown<BlockerPopupController>(Popups));
        // The spinner must end on its own within 30 seconds, and the settings must then still be
        // the current menu.
        Assert.True(RunUntil(() => Idle(Popups), 30), "the spinner stayed up");
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
        Assert.True(settings != null && Menus.CurrentMenu == settings.gameObject, "the settings did not stay");
    }

    /// <summary>Boots again as the saved player, whose account is in Japan, with these saved balances if given.</summary>
    void BootNamedInJapan(JObject balances = null)
    {
        BootToFrontEnd();
        // Single requires exactly one saved player file, the one the first boot made. Player.Reset
        // then lets BootNamed start again from the edited file.
        var file = Directory.GetFiles(Path.Combine(Root, "data", "StandInServer")).Single();
        var player = JObject.Parse(File.ReadAllText(file));
        player["country"] = "JP";
        if (balances != null)
        {
            player["saveData"]["CurrencyManagerData"] = balances;
        }
        File.WriteAllText(file, player.ToString());
        Player.Reset();
        BootNamed();
    }

    public override void Dispose()
    {
        // Reachability is put back before the base resets the player and deletes this test's
        // folder.
        Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        base.Dispose();
    }

    [Fact]
    public void LinkingAnAccountFailsForNoOneIsSignedIn()
    {
        BootNamed();
        var social = Resolve<ISocialManager>();
        var settings = OpenSettings();
        foreach (var service in new[] { "Facebook", "GooglePlay" })
        {
            Press(settings, "Social/" + service);
            // Right after the press the blocker may still be being pushed, so either a push in
            // progress or a shown popup counts.
            Assert.True(Popups.Pushing || Popups.Count > 0, service + " did not block input while linking");
            Assert.True(RunUntil(() => Idle(Popups), 5), service + " left its blocker up");
        }
        Assert.False(social.UsingService(SocialServiceType.Facebook));
        Assert.False(social.UsingService(SocialServiceType.GooglePlay));
        // Neither link succeeds, so no service is in use and the GooglePlay icon keeps its off
        // sprite, with the settings still on top.
        Assert.Equal("googleplay_off", Find<Image>(settings, "Social/GooglePlay").sprite.name);
        Assert.True(Menus.CurrentMenu == settings.gameObject);
    }

    [Fact]
    public void TheFaqOpensThroughHelpshiftAndNoRepliesAreUnread()
    {
        BootNamed();
        var settings = OpenSettings();
        Assert.True(Find<Button>(settings, "Faq").interactable);
        Assert.False(Find<Transform>(settings, "Faq/Unread").gameObject.activeSelf);
        using var log = new LogCapture();
        Press(settings, "Faq");
        // The FAQ is seen only through the log, so the log is polled for its line.
        Assert.True(RunUntil(() => log.Has("Helpshift: FAQs shown"), 3), "the FAQ did not open");
        Wait(3);
        // Three more seconds pass so that a late unread count would show up; it must stay 0 with
        // no popup.
        Assert.Equal(0, Hub.UnreadMessagesCount);
        Assert.True(Idle(Popups));
    }

    [Fact]
    public void MusicFollowsTheHerosFactionAndMuteSilencesIt()
    {
        BootNamed();
        var music = GameObject.Find("AudioManager/MusicAudioSource").GetComponent<AudioSource>();
        Assert.True(RunUntil(() => music.clip != null && music.clip.name == "frontEnd", 2), "no front-end music");

        Tab("Decks");
        Press(Object.FindObjectOfType<DeckPanel>(), "Hero");
        var pick = Shown<HeroSelectController>(Menus);
        Press(pick, "Grid/card_spd_vianna");
        Press(pick, "Grid/card_spd_vianna/Use");
        // Choosing this hero must switch the clip to frontEndSpeed at volume 0.1 within three
        // seconds.
        Assert.True(RunUntil(() => music.clip.name == "frontEndSpeed" && music.volume == 0.1f, 3), "the music did not follow the hero");

        var settings = OpenSettings();
        Switch(settings, "Music", true);
        // Muting sets the volume to 0 with no polling, and unmuting restores the same 0.1.
        Assert.Equal(0f, music.volume);
        Switch(settings, "Music", false);
        Assert.Equal(0.1f, music.volume);
    }

    static SettingsMenuController OpenSettings()
    {
        Press((Component)Hub, "Settings");
        return Shown<SettingsMenuController>(Menus);
    }
}
