// The tutorial: a new account's first hero pick in the pre-tutorial scene, which starts the prepared tutorial match,
// the step machine's steps in that match and in the front end (tutorialStepData.json), saved on the server, and its
// skip cheat.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class TutorialTests : FrontEndTest
{
    static ITutorialStepManager Tutorial => Resolve<ITutorialStepManager>();

    [Fact]
    public void NewAccountPicksItsFirstHeroAndPlaysTheTutorialMatchToItsResult()
    {
        RestartTutorial();
        using var log = new LogCapture();
        var pick = Shown<HeroSelectController>(Menus);
        Assert.True(RunUntil(() => pick.transform.Find("Cutout/card_ded_damien_cutout").gameObject.activeSelf, 5), "damien is not preselected");
        Assert.Equal("step_guardianSelect", Tutorial.CurrentStep);

        foreach (var heroId in Resolve<IFortressDataCache>().GetTable<HeroDataTable>().Keys)
            Assert.True(Find<Transform>(pick, "Grid/" + heroId).gameObject.activeInHierarchy, heroId + " is not offered");
        Assert.False(pick.transform.Find("Close").gameObject.activeSelf);
        Assert.False(Find<Transform>(pick, "Grid/card_ded_damien/Use").gameObject.activeSelf); // no Use before a hero is picked

        Press(pick, "Grid/card_spd_vianna");
        Assert.True(RunUntil(() => pick.transform.Find("Cutout/card_spd_vianna_cutout").gameObject.activeSelf, 5), "vianna is not shown");
        Press(pick, "Grid/card_spd_vianna/Use");
        var sent = Sent("DecksManager_SetSelectedHero");
        Assert.Equal("card_spd_vianna", sent["heroId"]);
        Assert.Equal("True", sent["isTutorialSelect"]);
        Shown<BattleIntroController>(Menus);
        var match = Resolve<CurrentMatchParameters>();
        Assert.True(match.SinglePlayer && match.IsTutorial);
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "BattleGameStateScene", 10), "the battle scene did not load");
        // Her side of the battle spawns and the match plays to its result.
        Tap(Shown<TutorialMessagePopupController>(Popups));
        SmartConsole.ExecuteLine("win");
        Assert.True(RunUntil(() => Tutorial.CurrentStep == "step_frontEnd", 5), "the win did not end the tutorial match");
        Assert.False(log.Has("Exception") || log.Has("RESTART"), "the log has an error");
    }

    [Fact]
    public void TutorialMatchRunsItsStepsFromTheFirstMessageToTheWin()
    {
        RestartTutorial();
        var pick = Shown<HeroSelectController>(Menus);
        Press(pick, "Grid/card_ded_damien");
        Press(pick, "Grid/card_ded_damien/Use");
        using var log = new LogCapture();
        var message = Shown<TutorialMessagePopupController>(Popups);
        Assert.Equal("TAP THE GROUND TO MOVE YOUR HERO.", Find<TMPro.TextMeshProUGUI>(message, "Panel/Message").text);
        Assert.Equal("BattleGameStateScene", SceneManager.GetActiveScene().name);
        Tap(message);

        // The clock waits for the hero's first steps.
        var timer = Resolve<IInstanceProvider>().Get<IMatchTimer>();
        var game = (BattleGameState)Resolve<IInstanceProvider>().Get<IBattleGameState>();
        var elapsed = timer.TimeElapsed;
        Wait(2);
        Assert.Equal(elapsed, timer.TimeElapsed);
        var hero = (Component)Resolve<IInstanceProvider>().Get<IBattleState>().HeroForTeam(game.LocalTeam);
        Player.Tap(Camera.main.WorldToScreenPoint(hero.transform.position + new Vector3(0, 0, 5)));
        Assert.True(RunUntil(() => timer.TimeElapsed > elapsed + 1, 3), "the clock stayed frozen");

        // Then an arrow and a tip point at the cards, and a card played points at the gates.
        Assert.True(RunUntil(() => Tutorial.CurrentStep == "step_battleCards", 5), "no card step");
        var hud = game.transform.Find("HUDCanvas");
        Assert.True(hud.Find("TutorialArrow").gameObject.activeSelf);
        Assert.True(RunUntil(() => OnScreen.Shows("Play a card to send troops into battle!"), 1), "no tip");
        hud.Find("Abilities/Card0").GetComponent<Draggable>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Assert.True(RunUntil(() => Tutorial.CurrentStep == "step_battleGates", 1), "the card did not move the tutorial on");
        Assert.False(hud.Find("TutorialArrow").gameObject.activeSelf);
        Assert.Equal(2, Object.FindObjectsOfType<OverlayElement>().Length);

        SmartConsole.ExecuteLine("win");
        Assert.True(RunUntil(() => Tutorial.CurrentStep == "step_frontEnd", 5), "the win did not end the tutorial match");
        Assert.Equal("VICTORY! WELL FOUGHT.", Find<TMPro.TextMeshProUGUI>(Shown<TutorialMessagePopupController>(Popups), "Panel/Message").text);
        Assert.False(log.Has("Exception") || log.Has("RESTART"), "the log has an error");
    }

    [Fact]
    public void FrontEndStepsRunTheirCommandsAndAdvanceToTheEnd()
    {
        BootToFrontEnd();
        // Back from the tutorial match at its checkpoint, the player starts the game again.
        PlayerPrefs.SetString("CurrentStep", "step_frontEnd");
        Player.Reset();
        BootToFrontEnd();
        var hub = Resolve<IInstanceProvider>().Get<IFrontEndGameState>();

        var message = Shown<TutorialMessagePopupController>(Popups);
        Assert.Equal("THIS IS YOUR DECK. ITS CARDS GO WITH YOU INTO BATTLE.", Find<TMPro.TextMeshProUGUI>(message, "Panel/Message").text);
        Assert.Equal(3, hub.CurrentPage);
        Tap(message);

        var prompt = Shown<PromptNameMenuController>(Menus);
        Assert.True(RunUntil(() => SentStep() == "step_name", 5), "the step was not sent");
        Assert.False(hub.BattleButton.gameObject.activeSelf);
        EnterName(prompt, "Tester");

        message = Shown<TutorialMessagePopupController>(Popups);
        Assert.Equal(2, hub.CurrentPage);
        Assert.True(hub.BattleButton.gameObject.activeSelf);
        Tap(message);
        Assert.True(RunUntil(() => Tutorial.TutorialDone, 5), "the tutorial did not end");
        Assert.True(RunUntil(() => SentStep() == "step_done", 5), "the last step was not sent");
    }

    [Fact]
    public void APlayerWithANameBackAtTheNameStepGetsTheBattleMessageAndEndsTheTutorialWithItsTap()
    {
        BootNamed();
        PlayerPrefs.SetString("CurrentStep", "step_name");
        Player.Reset();
        BootToFrontEnd();
        var hub = Resolve<IInstanceProvider>().Get<IFrontEndGameState>();

        // The name is valid, so the name step passes on at once to the battle page and its message.
        var message = Shown<TutorialMessagePopupController>(Popups);
        Assert.Equal(2, hub.CurrentPage);
        Wait(1);
        Assert.False(Tutorial.TutorialDone, "the tutorial ended before the message was tapped");
        Tap(message);
        Assert.True(RunUntil(() => Tutorial.TutorialDone, 5), "the tutorial did not end");
    }

    [Fact]
    public void SkipTutorialEndsItAndRestartsIntoTheFrontEnd()
    {
        RestartTutorial();
        Shown<HeroSelectController>(Menus);
        SmartConsole.ExecuteLine("cheat.skipTutorial");
        Assert.Equal("step_done", SentStep());
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "FrontendGameStateScene", 60), "the game did not restart into the front end");
        Assert.True(Tutorial.TutorialDone);
        Assert.Equal(3, PlayerPrefs.GetInt("AiMatchCount"));
    }

    /// <summary>A booted player restarts the tutorial from the console, which reboots into the pre-tutorial scene.</summary>
    void RestartTutorial()
    {
        BootToFrontEnd();
        SmartConsole.ExecuteLine("cheat.restartTutorial");
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "PreTutorialGameStateScene", 60), "no pre-tutorial scene");
    }

    /// <summary>Taps a tutorial message once it takes taps; it closes and the step moves on.</summary>
    void Tap(TutorialMessagePopupController message)
    {
        Wait(3);
        Press(message, "Tap");
        Assert.True(RunUntil(() => Idle(Popups), 5), "the message did not close");
    }

    /// <summary>The tutorial step last sent to the server to be saved.</summary>
    static string SentStep() => (string)Sent("TutorialStepManager_SetCurrentStep")?["currentStep"];
}
