/*
 * Turns tutorial trigger conditions into one-shot observables over battle, menu and front-end
 * state. A lookup table maps each condition to a factory method. ObserveTrigger runs the factory
 * at call time and keeps the first signal, so battle objects are resolved when a trigger is
 * requested, not when the class is built. Battle-based factories read state from the instance
 * provider and report missing state either as an error observable or by returning null.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class TutorialConditions : ITutorialConditions
{
	[Inject] private IBattleMatchNetworking BattleMatchNetworking;
	[Inject] private IInstanceProvider InstanceProvider;
	[Inject] private IDecksManager DecksManager;
	[Inject] private IFortressDataCache FortressDataCache;
	[Inject] private FrontEndReadySignal FrontEndReadySignal;
	[Inject] private IUpdateManager UpdateManager;
	[Inject] private IFrontEndMessageManager FrontEndMessageManager;
	[Inject] private ITimerManager TimerManager;
	[Inject] private IAuthentication Authentication;
	
	[Inject] private IMenuStack MenuStack;
	[Inject(Id = "PopupStack")] private IMenuStack PopupStack;

	/// <summary>
	/// Holds method-group delegates, so injected fields are read only when a factory is invoked,
	/// after injection has filled them.
	/// </summary>
	private readonly Dictionary<TutorialTriggerCondition, Func<IObservable<Unit>>> _triggerConditionObservableCreators;

	private TutorialConditions()
	{
		_triggerConditionObservableCreators = new Dictionary<TutorialTriggerCondition, Func<IObservable<Unit>>>
		{
			{TutorialTriggerCondition.MatchReady, ObserveTriggerCondition_MatchReady},
			{TutorialTriggerCondition.GateAttacked, ObserveTriggerCondition_GateAttacked},
			{TutorialTriggerCondition.CoreAttacked, ObserveTriggerCondition_CoreAttacked},
			{TutorialTriggerCondition.GateDestroyed, ObserveTriggerCondition_GateDestroyed},
			{TutorialTriggerCondition.CoreDestroyed, ObserveTriggerCondition_CoreDestroyed},
			{TutorialTriggerCondition.FrontEndReady, ObserveTriggerCondition_FrontEndReady},
			{TutorialTriggerCondition.PageChanged, ObserveTriggerCondition_PageChanged},
			{TutorialTriggerCondition.CardReplaced, ObserveTriggerCondition_CardReplaced},
			{TutorialTriggerCondition.WeaponTried, ObserveTriggerCondition_WeaponTried},
			{TutorialTriggerCondition.CardTried, ObserveTriggerCondition_CardUsed},
			{TutorialTriggerCondition.MatchWon, ObserveTriggerCondition_MatchWon},
			{TutorialTriggerCondition.CoreInSight, ObserveTriggerCondition_CoreInSight},
			{TutorialTriggerCondition.MatchDrewOrLost, ObserveTriggerCondition_MatchDrewOrLost},
			{TutorialTriggerCondition.CameraToggled, ObserveTriggerCondition_CameraToggled},
			{TutorialTriggerCondition.NameConfirmed, ObserveTriggerCondition_NameConfirmed}
		};
	}

	public IObservable<Unit> ObserveTrigger(TutorialTriggerCondition condition)
	{
		// The indexer throws KeyNotFoundException for a condition with no entry, and Take(1)
		// completes the stream after the first signal.
		return _triggerConditionObservableCreators[condition]().Take(1);
	}

	private IObservable<Unit> ObserveTriggerCondition_MatchReady()
	{
		// Fires on the match sync message named StartBattle.
		return BattleMatchNetworking.ObserveMatchSync("StartBattle");
	}

	private IObservable<Unit> ObserveTriggerCondition_GateAttacked()
	{
		// A negative attempted change counts as an attack on either opponent gate.
		return ObserveTriggerCondition_GateAttacked(changeMessage => changeMessage.AttemptedChange < 0);
	}

	private IObservable<Unit> ObserveTriggerCondition_CoreAttacked()
	{
		return ObserveTriggerCondition_CoreAttacked(changeMessage => changeMessage.AttemptedChange < 0);
	}

	private IObservable<Unit> ObserveTriggerCondition_GateDestroyed()
	{
		// Shares the gate stream with GateAttacked but fires only once a gate's unit reports
		// IsDead.
		return ObserveTriggerCondition_GateAttacked(changeMessage => changeMessage.GameUnit.IsDead);
	}

	private IObservable<Unit> ObserveTriggerCondition_CoreDestroyed()
	{
		return ObserveTriggerCondition_CoreAttacked(changeMessage => changeMessage.GameUnit.IsDead);
	}

	private IObservable<Unit> ObserveTriggerCondition_GateAttacked(Func<GameUnitHealthChangedMessage, bool> predicate)
	{
		var battleState = InstanceProvider.Get<IBattleState>();
		var battleGameState = InstanceProvider.Get<IBattleGameState>();

		// Missing battle state reaches the subscriber as an error rather than being thrown here.
		if (battleState == null || battleGameState == null)
		{
			return Observable.Throw<Unit>(new Exception("battleState or battleGameState is null"));
		}

		// Both opponent gates, left and right, are watched, and their filtered health changes are
		// merged into one stream.
		var gateLeft = battleState.GateForTeam(battleGameState.OpponentTeam, MapSide.ServerSide.Left);
		var gateRight = battleState.GateForTeam(battleGameState.OpponentTeam, MapSide.ServerSide.Right);

		return Observable.Merge
		(
			gateLeft.GetHealthChangedObservable().Where(predicate),
			gateRight.GetHealthChangedObservable().Where(predicate)
		).AsUnitObservable();
	}

	private IObservable<Unit> ObserveTriggerCondition_CoreAttacked(Func<GameUnitHealthChangedMessage, bool> predicate)
	{
		var battleState = InstanceProvider.Get<IBattleState>();
		var battleGameState = InstanceProvider.Get<IBattleGameState>();

		if (battleState == null || battleGameState == null)
		{
			return Observable.Throw<Unit>(new Exception("battleState or battleGameState is null"));
		}

		var core = battleState.CoreForTeam(battleGameState.OpponentTeam);

		// Unlike the gate variant, only the single opponent core is watched.
		return core.GetHealthChangedObservable().Where(predicate).AsUnitObservable();
	}

	private IObservable<Unit> ObserveTriggerCondition_FrontEndReady()
	{
		// The stages run in order and only the last one emits. It waits for the front-end ready
		// signal, then until no menu or popup is open, pushing, popping or waiting on a message,
		// then 0.2 s. It emits only when that idle state holds again, so a brief idle moment
		// before the delay cannot trigger it on its own.
		return Observable.Concat(
			FrontEndReadySignal.AsObservable.Take(1).IgnoreElements(),
			UpdateManager.WhenAsObservable(() => 
				MenuStack.Count == 0 && 
				PopupStack.Count == 0 && 
				!MenuStack.Popping &&
			    !PopupStack.Popping &&
				!MenuStack.Pushing && 
			    !PopupStack.Pushing && 
			    !FrontEndMessageManager.HasPending
			).Take(1).IgnoreElements(),
			TimerManager.ObserveAfter(0.2f).Take(1).IgnoreElements(),
			UpdateManager.WhenAsObservable(() => 
				MenuStack.Count == 0 && 
				PopupStack.Count == 0 && 
				!MenuStack.Popping &&
			    !PopupStack.Popping &&
				!MenuStack.Pushing &&
				!PopupStack.Pushing && 
				!FrontEndMessageManager.HasPending
			));
	}

	private IObservable<Unit> ObserveTriggerCondition_PageChanged()
	{
		var frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
		if (frontEndGameState.IsNull())
		{
			return Observable.Throw<Unit>(new Exception("FrontEndGameState is null"));
		}
		return frontEndGameState.ObservePageChanged().AsUnitObservable();
	}

	private IObservable<Unit> ObserveTriggerCondition_CardReplaced()
	{
		// Any deck card equip counts as a replacement.
		return DecksManager.ObserveDeckCardEquipped().AsUnitObservable();
	}

	private IObservable<Unit> ObserveTriggerCondition_WeaponTried()
	{
		var hero = GetLocalHero();
		if (hero == null)
		{
			return Observable.Throw<Unit>(new Exception("No Local Hero Found"));
		}

		// Each used ability id is looked up in the ability table and only weapon-type abilities
		// pass; CardUsed below does the same for deck abilities.
		return hero.OnUseAbility().Where(abilityId => GetAbilityData(abilityId).abilityType == AbilityType.Weapon).AsUnitObservable();
	}

	private IObservable<Unit> ObserveTriggerCondition_CardUsed()
	{
		var hero = GetLocalHero();
		if (hero == null)
		{
			return Observable.Throw<Unit>(new Exception("No Local Hero Found"));
		}

		return hero.OnUseAbility().Where(abilityId => GetAbilityData(abilityId).abilityType == AbilityType.Deck).AsUnitObservable();
	}

	private IObservable<Unit> ObserveTriggerCondition_MatchWon()
	{
		var battleGameState = InstanceProvider.Get<IBattleGameState>();

		if (battleGameState == null)
		{
			return null;
		}

		return battleGameState.ObserveMatchWon();
	}

	private IObservable<Unit> ObserveTriggerCondition_CoreInSight()
	{
		var hero = GetLocalHero();
		var core = GetEnemyCore();

		return
			UpdateManager.WhenAsObservable(() => (hero.GetPosition() - core.GetPosition()).sqrMagnitude < 16 * 16);
	}

	private IObservable<Unit> ObserveTriggerCondition_MatchDrewOrLost()
	{
		var battleGameState = InstanceProvider.Get<IBattleGameState>();

		if (battleGameState == null)
		{
			return null;
		}

		return battleGameState.ObserveMatchDrewOrLost();
	}
	
	private IObservable<Unit> ObserveTriggerCondition_CameraToggled()
	{
		var battleGameState = InstanceProvider.Get<IBattleGameState>();

		if (battleGameState == null)
		{
			return null;
		}

		// CameraToggle is reached through the concrete BattleGameState type, so the provided
		// instance has to be that class.
		return (battleGameState as BattleGameState).CameraToggle.ObserveToggled();
	}
	
	private IObservable<Unit> ObserveTriggerCondition_NameConfirmed()
	{
		// Emits while no menu is open and the display name is valid; ObserveTrigger keeps only the
		// first emission.
		return UpdateManager.WhenAsObservable(() => MenuStack.Count == 0 && Authentication.IsValidDisplayName);
	}

	private AbilityData GetAbilityData(string abilityId)
	{
		return FortressDataCache.GetTable<AbilityDataTable>().GetValue(abilityId);
	}

	private IHero GetLocalHero()
	{
		var battleState = InstanceProvider.Get<IBattleState>();
		var battleGameState = InstanceProvider.Get<IBattleGameState>();

		if (battleState == null || battleGameState == null)
		{
			return null;
		}

		// Returns null, not an error, when either state object is missing; the weapon and card
		// conditions check for that.
		return battleState.HeroForTeam(battleGameState.LocalTeam);
	}

	private IGameUnit GetEnemyCore()
	{
		var battleState = InstanceProvider.Get<IBattleState>();
		var battleGameState = InstanceProvider.Get<IBattleGameState>();

		if (battleState == null || battleGameState == null)
		{
			return null;
		}

		// The enemy core is the opponent team's core, the same unit CoreAttacked watches.
		return battleState.CoreForTeam(battleGameState.OpponentTeam);
	}
}
