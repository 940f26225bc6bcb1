// The battle, from the program's start: a named player presses the front end's battle button, which starts an
// AI match (the first three matches are against the AI), and the match is then played, ended and left as the player or
// the game does it.
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

public class BattleTests : FrontEndTest
{
    static IInstanceProvider Instances => Resolve<IInstanceProvider>();
    static BattleGameState Game => (BattleGameState)Instances.Get<IBattleGameState>();
    static IBattleState State => Instances.Get<IBattleState>();
    static IMatchTimer Timer => Instances.Get<IMatchTimer>();
    static Hero LocalHero => (Hero)State.HeroForTeam(Game.LocalTeam);
    static Actor EnemyGate => (Actor)State.GateForTeam(Game.OpponentTeam, MapSide.ServerSide.Left);
    static T InBattle<T>() => Game.GetComponent<SceneContext>().Container.Resolve<T>();

    [Fact]
    public void AiMatchLoadsSpawnsBothTeamsAndStarts()
    {
        StartAiMatch();

        foreach (var team in new[] { Team.TeamA, Team.TeamB })
        {
            Assert.NotNull(State.HeroForTeam(team));
            Assert.NotNull(State.GateForTeam(team, MapSide.ServerSide.Left));
            Assert.NotNull(State.GateForTeam(team, MapSide.ServerSide.Right));
            Assert.NotNull(State.CoreForTeam(team));
            Assert.NotNull(State.WorldActorForTeam(team));
        }
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<CapturePointController>());
        // "StartBattle" gave the opponent its AI; StartBattleSignal started the clock and closed the intro.
        Assert.NotNull(((Component)State.HeroForTeam(Game.OpponentTeam)).GetComponent<AIHero>());
        Assert.Equal(0, Menus.Count);
        var elapsed = Timer.TimeElapsed.Value;
        RunUntil(() => false, 2);
        Assert.InRange(Timer.TimeElapsed.Value - elapsed, 1.5f, 2.5f);
    }

    [Fact]
    public void MatchRunsOutOnTheHudClockIntoOvertimeOnADrawThenEndsOnceAndCountsAsAnAiMatch()
    {
        StartAiMatch();
        using var log = new LogCapture();
        var regularTime = Timer.MatchTime;
        var home = LocalHero.transform.position;
        var enemy = ((Component)State.HeroForTeam(Game.OpponentTeam)).GetComponent<Actor>();
        Func<Vector3> defend = () => !enemy.IsDead && (enemy.transform.position - home).magnitude < 20 ? enemy.transform.position : home;
        var clock = Find<TMPro.TextMeshProUGUI>(Game, "HUDCanvas/Clock");
        Assert.True(RunUntil(() => clock.text == "3:00", 10), "the clock shows " + clock.text);

        // The player holds its side: the hero is sent at the AI's hero whenever that comes over, and back home when it
        // has gone or fallen. The clock runs out with every gate and core standing: the final countdown, then
        // overtime, told on screen.
        Assert.True(TouchEachSecondUntil(defend, () => Timer.MatchTime > regularTime, 200), "a draw got no overtime");
        Assert.True(RunUntil(() => OnScreen.Shows("Overtime!"), 1), "overtime was not told");
        Assert.Equal("0:", clock.text.Substring(0, 2));

        BattleResultsController results = null;
        Assert.True(TouchEachSecondUntil(defend, () => (results = Menus.CurrentMenu?.GetComponent<BattleResultsController>()) != null, 40), "no results");
        // Overtime is sudden death: the turrets are off, and a gate that falls ends the match for the other side. With
        // every gate standing, as the HUD shows them, the clock ends it drawn.
        var hud = Game.transform.Find("HUDCanvas");
        Func<string, bool> fell = panel => hud.Find(panel + "/LeftGate/Destroyed").gameObject.activeSelf || hud.Find(panel + "/RightGate/Destroyed").gameObject.activeSelf;
        var result = fell("LocalPanel") ? BattleResultsMenuParams.MatchResult.Lose : fell("OpponentPanel") ? BattleResultsMenuParams.MatchResult.Win : BattleResultsMenuParams.MatchResult.Draw;
        Assert.Equal(result, ((BattleResultsMenuParams)results.MenuParams).Result);
        SmartConsole.ExecuteLine("win");
        RunUntil(() => false, 1);
        Assert.Same(results, Menus.CurrentMenu.GetComponent<BattleResultsController>());
        Assert.Equal(result, ((BattleResultsMenuParams)results.MenuParams).Result);
        Assert.Equal(1, PlayerPrefs.GetInt("AiMatchCount"));
        Assert.False(log.Has("Exception") || log.Has("RESTART") || log.Has("Failed to load"), "the log has an error");
    }

    /// <summary>Runs the match with a touch on the ground each second, where the player wants its hero.</summary>
    static bool TouchEachSecondUntil(Func<Vector3> where, Func<bool> done, float seconds)
    {
        for (var second = 0; second < seconds; second++)
        {
            Player.Tap(Camera.main.WorldToScreenPoint(where()));
            if (RunUntil(done, 1)) return true;
        }
        return false;
    }

    [Fact]
    public void HudPanelsCardSlotsHotkeysAndTogglesAnswerThePlayer()
    {
        StartAiMatch();
        using var log = new LogCapture();
        var hud = Game.transform.Find("HUDCanvas");
        var hero = LocalHero;
        Assert.True(RunUntil(() => !Timer.BlockCardUse, 6), "the countdown did not end");
        Assert.Equal("Tester", Find<TMPro.TextMeshProUGUI>(hud, "LocalPanel/Name").text);
        Assert.Equal(1f, Find<UnityEngine.UI.Image>(hud, "OpponentPanel/LeftGate").fillAmount);
        Assert.False(Find<UnityEngine.UI.Image>(hud, "OpponentPanel/Core/Destroyed").gameObject.activeSelf);

        // A card dragged onto the ground shows its range while it follows the finger, and is played where it is dropped.
        var card = Find<Draggable>(hud, "Abilities/Card1");
        var energy = hero.EnergyAvailable;
        card.OnBeginDrag(new PointerEventData(EventSystem.current));
        Player.Tap(Camera.main.WorldToScreenPoint(hero.transform.position + new Vector3(0, 0, 4)));
        RunUntil(() => false, 0.2f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<EffectRangeIndicator>());
        card.OnEndDrag(new PointerEventData(EventSystem.current));
        Assert.True(hero.EnergyAvailable < energy, "the dropped card was not played");
        Assert.Null(UnityEngine.Object.FindObjectOfType<EffectRangeIndicator>());
        Assert.Same(hud.Find("Abilities"), card.transform.parent);

        // The key of the first slot plays its card.
        Assert.True(RunUntil(() => hero.EnergyAvailable >= AbilityInSlot(hero).energyCost, 20), "no energy came back");
        energy = hero.EnergyAvailable;
        Player.Press(KeyCode.Alpha1);
        Assert.True(RunUntil(() => hero.EnergyAvailable < energy, 0.2f), "the hotkey played no card");

        // The camera toggle looks at the core, where a touch moves no one, and back at the hero.
        var camera = Game.MainFollowCameraController;
        Press(hud, "CameraToggle");
        Assert.Same(State.CoreFocusForTeam(Game.LocalTeam), camera.FollowTarget);
        Assert.True(RunUntil(() => (camera.transform.position - hero.transform.position).magnitude > 20, 3), "the camera did not go to the core");
        Player.Tap(new Vector2(540, 960));
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<PinataText>().Any(p => p.Text == "Blocked"), 0.2f), "the touch was not refused");
        Wait(0.1f);
        Press(hud, "CameraToggle");
        Assert.Same(hero, camera.FollowTarget);

        // The emote toggle swaps the cards for the emotes; a touch on the ground swaps them back, and an emote shows
        // its text by the hero's panel and brings back the cards.
        Press(hud, "EmoteToggle");
        Assert.Equal(1f, Find<CanvasGroup>(hud, "Emotes").alpha);
        Assert.Equal(0f, Find<CanvasGroup>(hud, "Abilities").alpha);
        Player.Tap(new Vector2(540, 960));
        Assert.True(RunUntil(() => Find<CanvasGroup>(hud, "Abilities").alpha == 1f, 0.2f), "the cards did not come back");
        Press(hud, "EmoteToggle");
        Press(hud, "Emotes/Emote");
        Assert.True(RunUntil(() => Find<Transform>(hud, "LocalPanel/EmoteText").gameObject.activeSelf, 1), "the emote did not show");
        Assert.Equal(1f, Find<CanvasGroup>(hud, "Abilities").alpha);
        // No second emote can be asked for while it shows: the toggle is away until it hides.
        Assert.False(hud.Find("EmoteToggle").gameObject.activeSelf);
        Assert.True(RunUntil(() => hud.Find("EmoteToggle").gameObject.activeSelf, 4), "the emote toggle did not come back");
        Assert.False(log.Has("Exception") || log.Has("RESTART"), "the log has an error");
    }

    [Fact]
    public void ThirdAiMatchEndsTheAiMatchesAndANotFoundSearchsAiMatchLeavesTheNextSearchFree()
    {
        BootNamed();
        PlayerPrefs.SetInt("AiMatchCount", 2); // as two AI matches leave it
        PressBattle();
        SmartConsole.ExecuteLine("lose");
        LeaveResults();
        Assert.Equal(3, PlayerPrefs.GetInt("AiMatchCount"));

        // Past the AI matches the button searches for a player; none is found, so a player at medal level 3 (600 trophies)
        // or below gets the AI.
        SmartConsole.ExecuteLine("medals 600");
        using var log = new LogCapture();
        Hub.BattleButton.onClick.Invoke();
        Assert.Equal("Searching for an opponent...", Find<TMPro.TextMeshProUGUI>(ShownIntro(), "Searching").text);
        Assert.False(Resolve<CurrentMatchParameters>().SinglePlayer);
        Assert.True(RunUntil(() => Instances.Get<IMatchTimer>() != null && Timer.TimeElapsed > 0 && Idle(Menus), 30), "no AI match after the search");
        SmartConsole.ExecuteLine("lose");
        LeaveResults();

        Hub.BattleButton.onClick.Invoke();
        ShownIntro();
        Wait(1);
        Assert.False(Resolve<CurrentMatchParameters>().SinglePlayer);
        Assert.False(log.Has("Cannot find a match") || log.Has("RESTART"), "the second search failed");
        Assert.Equal("FrontendGameStateScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WinShowsTheResultsCreditsTheServersRewardsAndGoesBackToTheFrontEnd()
    {
        StartAiMatch();
        var medals = Resolve<IMedalsManager>().MedalsCount;
        var currency = Resolve<ICurrencyManager>();
        var soft = currency.SoftCurrency.Value;
        var hard = currency.HardCurrency.Value;
        var heroCards = Resolve<IDecksManager>().GetOwnedCardCount("card_ded_damien");

        SmartConsole.ExecuteLine("win");
        var results = ShownResults(5);
        var proceed = Find<UnityEngine.UI.Button>(results, "Proceed");
        Assert.True(RunRealtimeUntil(() => proceed.gameObject.activeSelf, 10), "the rewards were not shown");
        Assert.Equal("Victory", Find<TMPro.TextMeshProUGUI>(results, "WinLose/Text").text);
        Assert.Equal("+5", Find<TMPro.TextMeshProUGUI>(results, "Hero/Change").text);
        proceed.onClick.Invoke();

        var continueButton = Find<UnityEngine.UI.Button>(results, "Continue");
        Assert.True(RunRealtimeUntil(() => continueButton.gameObject.activeSelf, 10), "the results did not get to their end");
        Assert.Equal("FrontendGameStateScene", SceneManager.GetActiveScene().name);
        Assert.Equal("40", Find<TMPro.TextMeshProUGUI>(results, "SoftCurrency/Count").text);
        continueButton.onClick.Invoke();
        Assert.True(RunUntil(() => Menus.CurrentMenu == null, 5), "the results menu stayed");

        // As the stand-in server answers BattleMatchManager_GetBattleRewards (StandInServer/ has the answer).
        Assert.Equal(medals + 30, Resolve<IMedalsManager>().MedalsCount);
        Assert.Equal(soft + 40, currency.SoftCurrency.Value);
        Assert.Equal(hard + 2, currency.HardCurrency.Value);
        Assert.Equal(heroCards + 5, Resolve<IDecksManager>().GetOwnedCardCount("card_ded_damien"));
    }

    [Fact]
    public void ResultsReadPastTheirRewardWaitGoOnWithoutAReconnect()
    {
        StartAiMatch();
        using var log = new LogCapture();
        SmartConsole.ExecuteLine("win");
        var results = ShownResults(5);
        var proceed = Find<UnityEngine.UI.Button>(results, "Proceed");
        Assert.True(RunRealtimeUntil(() => proceed.gameObject.activeSelf, 10), "the rewards were not shown");
        // The player reads the rewards for a while before going on.
        Wait(20);
        Assert.True(Idle(Popups), "a popup came over the results");
        Assert.False(log.Has("RESTART"), "the game restarted");
        proceed.onClick.Invoke();
        var continueButton = Find<UnityEngine.UI.Button>(results, "Continue");
        Assert.True(RunRealtimeUntil(() => continueButton.gameObject.activeSelf, 10), "the results did not get to their end");
        Assert.Equal("FrontendGameStateScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HeroWalksWhereTheGroundIsTouchedAndRevivesAtItsSpawnAfterDying()
    {
        StartAiMatch();
        var hero = LocalHero;
        var start = hero.transform.position;
        var goal = start + new Vector3(4, 0, 6);

        Assert.True(RunUntil(() => !Timer.BlockHeroMotion, 6), "the countdown did not end");
        // A finger on the ground where the hero is to go.
        Player.Tap(Camera.main.WorldToScreenPoint(goal));
        Assert.True(RunUntil(() => (hero.transform.position - goal).magnitude < 1, 5), "the hero did not get to its goal");

        SmartConsole.ExecuteLine("die");
        RunUntil(() => false, 0.2f);
        var actor = hero.GetComponent<Actor>();
        Assert.True(actor.IsDead);
        // While it is down, the HUD counts down to its revival (the first death waits 5 s).
        var countdown = Game.transform.Find("HUDCanvas/HeroRespawn");
        Assert.True(countdown.gameObject.activeSelf, "no respawn countdown");
        Assert.Equal("Respawn in 0:04", Find<TMPro.TextMeshProUGUI>(countdown, "Text").text);
        Assert.True(RunUntil(() => !actor.IsDead, 7), "the hero did not revive");
        Assert.True((hero.transform.position - start).magnitude < 0.1f, "the hero revived away from its spawn");
        Assert.True(RunUntil(() => !countdown.gameObject.activeSelf, 0.1f), "the countdown stayed");
    }

    [Fact]
    public void CardButtonSpendsEnergyStartsACooldownAndRefusesWithoutEnoughEnergy()
    {
        StartAiMatch();
        Assert.True(RunUntil(() => !Timer.BlockCardUse, 6), "the countdown did not end");
        var hero = LocalHero;
        var card = Game.transform.Find("HUDCanvas/Abilities/Card0").GetComponent<Draggable>();

        var energy = hero.EnergyAvailable;
        var played = AbilityInSlot(hero);
        Tap(card);
        Assert.Equal(energy - played.energyCost, hero.EnergyAvailable);
        Assert.Equal(CanUseCondition.NotCooledDown, hero.GetAbilityController().CanUseAbility(played.abilityId));

        // The played card left the hand; the next ones, shown a frame later, drain the meter until one is refused.
        var meter = hero.GetEnergyTracker();
        float before;
        do
        {
            RunUntil(() => false, 0.1f);
            before = meter.EnergyAvailable;
            played = AbilityInSlot(hero);
            Tap(card);
        } while (meter.EnergyAvailable < before);
        Assert.True(before < played.energyCost, "a card was refused with the energy for it");
        // The wait for the missing energy counts as cooldown, so that is the refusal shown.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<PinataText>(), p => p.Text == "Not ready yet");
    }

    static AbilityData AbilityInSlot(Hero hero)
    {
        var cardId = hero.CardIdForIndex(CardType.Deck, 0);
        var abilityId = Resolve<IFortressDataCache>().GetTable<CardDataTable>().GetValue(cardId).abilityId[0];
        return Resolve<IFortressDataCache>().GetTable<AbilityDataTable>().GetValue(abilityId);
    }

    [Fact]
    public void StunStopsTheHeroAndAShieldTakesAHit()
    {
        StartAiMatch();
        var hero = LocalHero;
        var start = hero.transform.position;

        Assert.True(RunUntil(() => !Timer.BlockHeroMotion, 6), "the countdown did not end");
        hero.StatusConditionContainer.AddStatusCondition(new StatusConditionParameters("status_stun", start));
        Player.Tap(Camera.main.WorldToScreenPoint(start + new Vector3(0, 0, 6)));
        RunUntil(() => false, 1);
        Assert.True((hero.transform.position - start).magnitude < 0.1f, "a stunned hero moved");
        Assert.True(RunUntil(() => (hero.transform.position - start).magnitude > 1, 3), "the hero stayed stunned");

        var gate = EnemyGate;
        var health = gate.EntityHealth.CurrentHealth;
        gate.StatusConditionContainer.AddStatusCondition(new StatusConditionParameters("status_shield", gate.transform.position));
        gate.ApplyDamage(100);
        Assert.Equal(health, gate.EntityHealth.CurrentHealth);
        gate.ApplyDamage(100);
        Assert.Equal(health - 100, gate.EntityHealth.CurrentHealth);
    }

    [Fact]
    public void TheWaveScheduleSendsEachTeamsCreepsDownBothLanesEveryThirtySeconds()
    {
        StartAiMatch();
        using var log = new LogCapture();
        Creep[] Waves(Team team) => UnityEngine.Object.FindObjectsOfType<Creep>().Where(c => c.GetComponent<Actor>().Team == team && Mathf.Abs(c.transform.position.x) > 5).ToArray();
        Assert.True(RunUntil(() => Timer.TimeElapsed > 29, 35));
        var before = new[] { Team.TeamA, Team.TeamB }.ToDictionary(t => t, t => Waves(t).Length);
        Assert.True(RunUntil(() => Timer.TimeElapsed > 30.5f, 2));
        foreach (var team in new[] { Team.TeamA, Team.TeamB })
        {
            var wave = Waves(team);
            Assert.True(wave.Length >= before[team] + 2, team + " sent no wave");
            Assert.Contains(wave, c => c.transform.position.x > 5);
            Assert.Contains(wave, c => c.transform.position.x < -5);
        }
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    [Fact]
    public void HoldingTheCapturePointGivesTheTeamItsBuff()
    {
        StartAiMatch();
        var hero = LocalHero;
        var point = UnityEngine.Object.FindObjectOfType<CapturePointController>();

        Assert.True(RunUntil(() => !Timer.BlockHeroMotion, 6), "the countdown did not end");
        Player.Tap(Camera.main.WorldToScreenPoint(point.transform.position.WithY(0)));
        Assert.True(RunUntil(() => point.CanCapture(), 20), "the point did not open");
        Assert.True(RunUntil(() => CapturePointController.SpeedBuffOn_TeamA.Value, 10), "the point was not captured");
        Assert.Equal(12, point.Progress);
        RunUntil(() => false, 0.5f);
        Assert.True(hero.StatusConditionContainer.HasStatusCondition("status_movespeed_buff"));
    }

    [Fact]
    public void TheCapturedBuffEndsWhenItsTimeRunsOutBeforeThePointOpensAgain()
    {
        StartAiMatch();
        var point = UnityEngine.Object.FindObjectOfType<CapturePointController>();

        Assert.True(RunUntil(() => !Timer.BlockHeroMotion, 6), "the countdown did not end");
        Player.Tap(Camera.main.WorldToScreenPoint(point.transform.position.WithY(0)));
        Assert.True(RunUntil(() => CapturePointController.SpeedBuffOn_TeamA.Value, 30), "the point was not captured");
        // The buff lasts 30 seconds; the point opens again only 5 seconds after that.
        Assert.True(RunUntil(() => !CapturePointController.SpeedBuffOn_TeamA.Value, 31), "the buff outlasted its time");
        Assert.False(point.CanCapture());
    }

    [Fact]
    public void EntityMessagesAndBatchesComeBackThroughTheNetworkLayer()
    {
        StartAiMatch();
        var point = UnityEngine.Object.FindObjectOfType<CapturePointController>();
        var serializer = Resolve<INetworkSerializer>();

        // As the point sends its progress in a single-player match: serialized, framed, looped back and applied.
        point.GetComponent<Entity>().Publish(3, new CapturePointNetworkData { MessageType = CapturePointNetworkData.EMessageType.SetProgress, Progress = 5 }.ToBytes(serializer));
        Assert.True(RunUntil(() => point.Progress == 5, 1), "the message did not come back");

        // A health change goes out in the next batch and comes back as the same record.
        var gate = EnemyGate;
        BatchRecord received = null;
        Resolve<IBattleMatchNetworking>().ObserveReceiveBatch().Subscribe(bytes =>
        {
            var records = new BlobNetworkData<BatchRecord>();
            records.FromBytes(serializer, bytes.Skip(1).ToArray());
            received = received ?? records.DataBlobs.FirstOrDefault(r => r.Type == BatchRecord.RecordType.Health && r.Id == gate.UniqueIdentifier._Data);
        });
        gate.ApplyDamage(100);
        Assert.True(RunUntil(() => received != null, 1), "no batch carried the change");
        Assert.Equal(gate.EntityHealth.CurrentHealth, received.Health);
    }

    [Fact]
    public void TheSecondMatchOfASessionHoldsOneOfEachEntityAndSendsEachWaveOnce()
    {
        StartAiMatch();
        SmartConsole.ExecuteLine("lose");
        LeaveResults();
        using var log = new LogCapture();
        PressBattle();

        // A hero, a world actor and two gates and a core, each with its turret, a team; the capture point.
        int Count<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().Length;
        Assert.Equal(new[] { 2, 2, 6, 6, 1 }, new[] { Count<Hero>(), Count<WorldActor>(), Count<Structure>(), Count<Turret>(), Count<CapturePointController>() });
        // The first wave: a creep down each lane of each team.
        Assert.True(RunUntil(() => Timer.TimeElapsed > 29.5f, 35));
        var before = UnityEngine.Object.FindObjectsOfType<Creep>();
        Assert.True(RunUntil(() => Timer.TimeElapsed > 30.5f, 2));
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<Creep>().Except(before).Count());
        Assert.False(log.Has("Exception") || log.Has("RESTART"), "the log has an error");
    }

    [Fact]
    public void AnOwnGateHitWhileTheCameraIsAwayShowsItsMarker()
    {
        StartAiMatch();
        var gates = new[] { MapSide.ServerSide.Left, MapSide.ServerSide.Right }.Select(side => (Actor)State.GateForTeam(Game.LocalTeam, side)).ToArray();
        var markers = Game.transform.Find("Overlay").GetComponentsInChildren<OffscreenIndicatorOverlay>(true);
        Func<Actor, Transform> markerOf = gate => markers.Single(m => m.Owner.gameObject == gate.gameObject).transform;
        Func<Actor> hitOne = () =>
        {
            var health = gates.Select(gate => gate.EntityHealth.CurrentHealth).ToArray();
            Actor hit = null;
            Assert.True(RunUntil(() => (hit = gates.Where((gate, i) => gate.EntityHealth.CurrentHealth < health[i]).FirstOrDefault()) != null, 60), "no gate was hit");
            Wait(0.1f);
            return hit;
        };
        Assert.All(gates, gate => Assert.False(markerOf(gate).gameObject.activeSelf));

        // The AI's hero goes at the player's gates. One hit in view has no marker at the screen's edge; once the hero has
        // walked up to the enemy's side, and the camera with it, the next hit shows one.
        Assert.False(markerOf(hitOne()).Find("Marker").gameObject.activeInHierarchy, "a gate in view has a marker");
        Player.Tap(Camera.main.WorldToScreenPoint(LocalHero.transform.position + new Vector3(0, 0, 30)));
        Assert.True(RunUntil(() => LocalHero.transform.position.z > 9, 10), "the hero did not go");
        Wait(2);
        Assert.True(markerOf(hitOne()).Find("Marker").gameObject.activeInHierarchy, "the marker did not show");
    }

    /// <summary>Boots to the front end as a named player, presses the battle button and waits for the match clock.</summary>
    void StartAiMatch()
    {
        BootNamed();
        PressBattle();
    }

    /// <summary>The battle intro, once the battle button's maintenance check (a web request) has let it open.</summary>
    static BattleIntroController ShownIntro()
    {
        BattleIntroController intro = null;
        Assert.True(RunUntil(() => (intro = Menus.CurrentMenu?.GetComponent<BattleIntroController>()) != null, 30), "no battle intro");
        return intro;
    }

    /// <summary>Taps through the results to their end and back to the front end, and closes what it tells there.</summary>
    static void LeaveResults()
    {
        var results = ShownResults(5);
        var proceed = Find<UnityEngine.UI.Button>(results, "Proceed");
        Assert.True(RunRealtimeUntil(() => proceed.gameObject.activeSelf, 10), "the rewards were not shown");
        proceed.onClick.Invoke();
        var continueButton = Find<UnityEngine.UI.Button>(results, "Continue");
        Assert.True(RunRealtimeUntil(() => continueButton.gameObject.activeSelf, 10), "the results did not get to their end");
        continueButton.onClick.Invoke();
        Assert.True(RunUntil(() => Idle(Menus), 10), "the results menu stayed");
        // A quest the match completed is told in a popup, which a tap closes, and its reward chest opens after it.
        Wait(1);
        Assert.True(TapUntil(() => Idle(Popups), 5), "a popup stayed");
        if (Menus.CurrentMenu != null) CloseChest(Shown<ChestOpenController>(Menus));
    }

    static BattleResultsController ShownResults(float seconds)
    {
        BattleResultsController results = null;
        Assert.True(RunUntil(() => (results = Menus.CurrentMenu?.GetComponent<BattleResultsController>()) != null, seconds), "no results");
        return results;
    }

    static void Tap(Draggable card) => card.OnPointerClick(new PointerEventData(EventSystem.current));

    [Fact]
    public void HitsOnCreepsThatFallEndAndLeaveNoEffectBehind()
    {
        StartAiMatch();
        using var log = new LogCapture();
        // The waves meet each other and the turrets, and creeps fall to their hits.
        var seen = new System.Collections.Generic.HashSet<Creep>();
        Assert.True(RunUntil(() => { seen.UnionWith(UnityEngine.Object.FindObjectsOfType<Creep>()); return seen.Count(c => c == null) >= 3; }, 90), "no creep fell");

        // Each hit's effect ends within moments, also when its target or its caster is gone.
        var effects = UnityEngine.Object.FindObjectsOfType<AbilityInstantEffect>();
        RunUntil(() => false, 2);
        Assert.Equal(0, effects.Count(e => e != null));
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    // The battle's own data: cards that act, attacks and turrets that hurt, the emotes.

    [Fact]
    public void CardsFromTheSlotSpendEnergyDamageApplyConditionsAndSpawnCreepsThatFight()
    {
        StartAiMatch();
        using (var log = new LogCapture())
        {
            Assert.True(RunUntil(() => !Timer.BlockCardUse, 6), "the countdown did not end");
            var hero = LocalHero;
            var card = Game.transform.Find("HUDCanvas/Abilities/Card0").GetComponent<Draggable>();
            var enemies = new[] { ((Component)State.HeroForTeam(Game.OpponentTeam)).GetComponent<Actor>(), EnemyGate };
            bool damaged = false, conditioned = false, fought = false;
            Creep creep = null;
            var creepStart = Vector3.zero;

            // The hero heads for the enemy gate and plays the card in the slot whenever its energy allows.
            for (var frame = 0; frame < 90 * kSecond && !(damaged && conditioned && fought); frame++)
            {
                var ability = AbilityInSlot(hero);
                if (frame % (5 * kSecond) == 0) Player.Tap(Camera.main.WorldToScreenPoint(enemies[1].transform.position));
                else if (hero.GetAbilityController().CanUseAbility(ability.abilityId) == CanUseCondition.CanUse)
                {
                    var energy = hero.EnergyAvailable;
                    Tap(card);
                    Assert.Equal(energy - ability.energyCost, hero.EnergyAvailable);
                }
                Player.RunFrame();
                // The area cards hit for 200 or more, a number no attack reaches.
                damaged |= UnityEngine.Object.FindObjectsOfType<PinataText>().Any(p => int.TryParse(p.Text, out var n) && n >= 200);
                conditioned |= enemies.Any(e => e != null && e.StatusConditionContainer.HasStatusCondition("status_stun")) ||
                    hero.StatusConditionContainer.HasStatusCondition("status_shield") || hero.StatusConditionContainer.HasStatusCondition("status_ded_damage_buff");
                if (creep == null && (creep = UnityEngine.Object.FindObjectsOfType<Creep>().FirstOrDefault(c => c.GetComponent<Actor>().Team == Game.LocalTeam)) != null)
                    creepStart = creep.transform.position;
                fought |= creep != null && (creep.transform.position - creepStart).magnitude > 1 &&
                    creep.GetComponent<AbilityController>().CanUseAbility("ability_ded_infantry_basic") == CanUseCondition.NotCooledDown;
            }
            Assert.True(damaged && conditioned && fought, $"damage {damaged}, condition {conditioned}, creeps {fought}");
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void TheHeroAndItsCardsTakeBothEnemyGatesAndTheCoreAndWin()
    {
        StartAiMatch();
        using (var log = new LogCapture())
        {
            var hero = LocalHero;
            var card = Game.transform.Find("HUDCanvas/Abilities/Card0").GetComponent<Draggable>();
            var targets = new[] { EnemyGate, (Actor)State.GateForTeam(Game.OpponentTeam, MapSide.ServerSide.Right), (Actor)State.CoreForTeam(Game.OpponentTeam) };

            // Each gate and core stands with a turret, which fires the structure's attacks.
            var turrets = UnityEngine.Object.FindObjectsOfType<Turret>().Where(t => t.GetComponent<EntityTeam>().Team == Game.OpponentTeam).ToList();
            Assert.Equal(3, turrets.Count);
            var defended = false;

            // A touch on the nearest standing target every few seconds, and the card in the slot whenever it can be played.
            for (var frame = 0; frame < 300 * kSecond && targets.Any(t => t != null && !t.IsDead); frame++)
            {
                var target = targets.FirstOrDefault(t => t != null);
                if (target != null && frame % (3 * kSecond) == 0) Player.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
                else if (hero.GetAbilityController().CanUseAbility(AbilityInSlot(hero).abilityId) == CanUseCondition.CanUse) Tap(card);
                Player.RunFrame();
                defended |= turrets.Any(t => t != null && t.GetComponent<AbilityController>().CanUseAbility("ability_ded_structure_basic") == CanUseCondition.NotCooledDown);
            }
            Assert.True(defended, "no turret fired");
            var results = (BattleResultsMenuParams)ShownResults(3).MenuParams;
            Assert.Equal(BattleResultsMenuParams.MatchResult.Win, results.Result);
            Assert.True(results.opponentLeftGateDestroyed && results.opponentRightGateDestroyed && results.opponentCoreDestroyed && !results.myCoreDestroyed);
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void TheFullAiOpensWithAnEmoteTakesTheCoreOfAPlayerWhoKeepsAsideAndGloatsWithoutAFault()
    {
        BootNamed();
        // After three matches a player meets the full AI, which opens with an emote two times in five (AIHero).
        PlayerPrefs.SetInt("AiMatchCount", 3);
        SmartConsole.ExecuteLine("cheat.singlePlayer true");
        PressBattle();
        using (var log = new LogCapture())
        {
            // Its emote comes a second, of the match and of the wall clock, after the match's fifth second, two times in five:
            // the dice are set for it (this seed's first eleven draws of a tenth are all under 2: "Wow!", its third emote).
            Assert.True(RunUntil(() => Timer.TimeElapsed > 5.5f, 10));
            System.Threading.Thread.Sleep(1000);
            UnityEngine.Random.InitState(3588062);
            var emote = Find<Transform>(Game, "HUDCanvas/OpponentPanel/EmoteText");
            Assert.True(RunUntil(() => emote.gameObject.activeSelf, 2), "the full AI did not open with an emote");
            Assert.Equal("Wow!", emote.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            // The player keeps its hero aside, off the lanes, and the AI's hero and creeps break a gate and the core.
            var aside = LocalHero.transform.position + new Vector3(-15, 0, 15);
            Assert.True(TouchEachSecondUntil(() => aside, () => Menus.CurrentMenu?.GetComponent<BattleResultsController>() != null, 180), "no results");
            var results = (BattleResultsMenuParams)ShownResults(1).MenuParams;
            Assert.Equal(BattleResultsMenuParams.MatchResult.Lose, results.Result);
            Assert.True(results.myCoreDestroyed && !results.opponentCoreDestroyed);
            RunRealtimeUntil(() => false, 1.5f);
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }
}
