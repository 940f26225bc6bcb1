// The battle jobs (13-24) from the program's start: a named player presses the front end's battle button, which starts an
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
    public void MatchClockGoesIntoOvertimeOnADrawThenEndsTheMatchOnce()
    {
        StartAiMatch();
        var regularTime = Timer.MatchTime;

        // The clock as a spectator's log sets it: 2.5 s before the end, with every gate and core standing.
        Timer.AddDeltaTime((long)(regularTime * 60000) - 2500);
        Assert.True(RunUntil(() => Timer.MatchTime > regularTime, 5), "a draw got no overtime");
        Timer.AddDeltaTime((long)(Timer.MatchTime * 60000) - 500);

        var results = ShownResults(5);
        Assert.Equal(BattleResultsMenuParams.MatchResult.Draw, ((BattleResultsMenuParams)results.MenuParams).Result);
        SmartConsole.ExecuteLine("win");
        RunUntil(() => false, 1);
        Assert.Same(results, Menus.CurrentMenu.GetComponent<BattleResultsController>());
        Assert.Equal(BattleResultsMenuParams.MatchResult.Draw, ((BattleResultsMenuParams)results.MenuParams).Result);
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
        Assert.Equal("ResultsVictory", Find<TMPro.TextMeshProUGUI>(results, "WinLose/Text").text);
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
        Assert.True(RunUntil(() => !actor.IsDead, 7), "the hero did not revive");
        Assert.True((hero.transform.position - start).magnitude < 0.1f, "the hero revived away from its spawn");
    }

    [Fact]
    public void CardButtonSpendsEnergyStartsACooldownAndRefusesWithoutEnoughEnergy()
    {
        StartAiMatch();
        Assert.True(RunUntil(() => !Timer.BlockCardUse, 6), "the countdown did not end");
        var hero = LocalHero;
        var card = Game.transform.Find("Hud/Card0").GetComponent<Draggable>();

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
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<PinataText>(), p => p.Text == "hero_card_notCooledDown");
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

        hero.StatusConditionContainer.AddStatusCondition(new StatusConditionParameters("status_stun", start));
        hero.GetMover().SetMoveGoal((Vector3?)(start + new Vector3(0, 0, 6)));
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
    public void SpawnedCreepsAppearForTheirTeamAndMarch()
    {
        StartAiMatch();
        var spawnAt = new Vector3(5, 0, -10);

        InBattle<IWaveManager>().SpawnUnit("unit_ded_infantry", Game.LocalTeam, spawnAt, Quaternion.identity, 0f);
        Creep creep = null;
        Assert.True(RunUntil(() => (creep = UnityEngine.Object.FindObjectOfType<Creep>()) != null, 1), "no creep");
        Assert.Equal(Game.LocalTeam, creep.GetComponent<Actor>().Team);
        Assert.True(RunUntil(() => (creep.transform.position - spawnAt).magnitude > 1, 5), "the creep did not march");
    }

    [Fact]
    public void DestroyedGateLeavesTheBattleAndTheCoresDeathWinsTheMatch()
    {
        StartAiMatch();
        var gate = EnemyGate;

        gate.ApplyDamage(gate.EntityHealth.MaxHealth);
        Assert.True(RunUntil(() => gate == null, 1), "the dead gate stayed");
        Assert.Null(State.GateForTeam(Game.OpponentTeam, MapSide.ServerSide.Left));

        var core = (Actor)State.CoreForTeam(Game.OpponentTeam);
        core.ApplyDamage(core.EntityHealth.MaxHealth);
        var results = (BattleResultsMenuParams)ShownResults(3).MenuParams;
        Assert.Equal(BattleResultsMenuParams.MatchResult.Win, results.Result);
        Assert.True(results.opponentLeftGateDestroyed && results.opponentCoreDestroyed && !results.myCoreDestroyed);
    }

    [Fact]
    public void HoldingTheCapturePointGivesTheTeamItsBuff()
    {
        StartAiMatch();
        var hero = LocalHero;
        var point = UnityEngine.Object.FindObjectOfType<CapturePointController>();

        hero.GetMover().SetMoveGoal((Vector3?)point.transform.position.WithY(0));
        Assert.True(RunUntil(() => point.CanCapture(), 20), "the point did not open");
        Assert.True(RunUntil(() => CapturePointController.SpeedBuffOn_TeamA.Value, 10), "the point was not captured");
        Assert.Equal(12, point.Progress);
        RunUntil(() => false, 0.5f);
        Assert.True(hero.StatusConditionContainer.HasStatusCondition("status_movespeed_buff"));
    }

    [Fact]
    public void DamageToAnOpponentShowsItsNumber()
    {
        StartAiMatch();

        EnemyGate.ApplyDamage(123);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<PinataText>(), p => p.Text == "123");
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

    /// <summary>Boots to the front end as a named player, presses the battle button and waits for the match clock.</summary>
    void StartAiMatch()
    {
        BootNamed();
        var frontEnd = UnityEngine.Object.FindObjectOfType<FrontEndGameState>();
        Assert.True(RunUntil(() => frontEnd.BattleButton != null, 10), "the front end has no battle button");

        frontEnd.BattleButton.onClick.Invoke();
        Assert.True(RunUntil(() => Instances.Get<IMatchTimer>() != null && Timer.TimeElapsed > 0 && Idle(Menus), 30), "the match did not start");
    }

    static BattleResultsController ShownResults(float seconds)
    {
        BattleResultsController results = null;
        Assert.True(RunUntil(() => (results = Menus.CurrentMenu?.GetComponent<BattleResultsController>()) != null, seconds), "no results");
        return results;
    }

    static void Tap(Draggable card) => card.OnPointerClick(new PointerEventData(EventSystem.current));
}
