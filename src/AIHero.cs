/*
 * Runs a computer-controlled hero each frame in two layers. Three drive meters (push, harry,
 * retreat) rise and decay with match events, and the strongest picks a behaviour that sets the
 * current target or a move goal. A state machine (start, idle, move, attack) then acts on that
 * choice by moving, stopping, basic-attacking or playing a shuffled card. Injection wires the
 * update loop, match-end, health and emote subscriptions. The target and the retreat flag carry
 * decisions from the drive step to the state step within the same frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using UniRx;

public class AIHero : MonoBehaviour
{
	private enum EmoteCategory {
		Start,
		Win,
		Loss,
		Died,
		Random,
	}

	private enum State
	{
		Start,
		Move,
		Attack,
		Idle,
	}

	/// <summary>
	/// Each value owns a meter in _drives kept between 0 and 1; the highest meter each frame
	/// selects which Drive_ method runs.
	/// </summary>
	private enum Drive
	{
		Push,
		Harry,
		Retreat
	}

	[SerializeField]
	private State _debugState;

	[SerializeField]
	private float _debugPush;

	[SerializeField]
	private float _debugHarry;

	[SerializeField]
	private float _debugRetreat;

	[SerializeField]
	private Drive _debugHighestDrive;

	[SerializeField]
	private GameObject _debugCurrentTarget;

	/// <summary>
	/// Update and match-end subscriptions go into _disposables, while emote replies go into
	/// _postEmoteDisposables, so Despawn stops the loop without touching the emote subscriptions.
	/// </summary>
	[Inject]
	private void OnInject(IUpdateManager updateManager)
	{
		int storedMatchPlayed = PlayerPrefs.GetInt("AiMatchCount");
		// Fewer than three stored matches turns on the easier mode: the card cooldown becomes 5–12
		// seconds instead of 1–5, and OnUpdate skips the opening summon until GetTargetStructure
		// finds only one gate left.
		if (storedMatchPlayed < 3)
		{
			_easierModeForFirstThree=true;
			kMinNextAttack=5f;
			kMaxNextAttack=12f;
		}
		updateManager.UpdateAsObservable().Subscribe(_ => OnUpdate()).AddTo(_disposables);
		BattleGameState.ObserveMatchEnded().Subscribe(_ => Despawn()).AddTo(_disposables);
		_stateMethods = new Dictionary<State, Action>
		{
			{ State.Start, State_Start },
			{ State.Idle, State_Idle },
			{ State.Move, State_Move },
			{ State.Attack, State_Attack },
		};
		_driveMethods = new Dictionary<Drive, Action>
		{
			{ Drive.Push, Drive_Push },
			{ Drive.Harry, Drive_Harry },
			{ Drive.Retreat, Drive_Retreat }
		};
		// Every Drive value starts with a meter of 0.
		_drives = ((IEnumerable<Drive>)Enum.GetValues(typeof(Drive))).ToDictionary(d => d, d => 0f);
		SetState(State.Start);
		Actor.GetHealthChangedObservable().Subscribe(AIHeroHealthChanged).AddTo(_disposables);
		_localHeroAbilityController = EnemyHero.GetAbilityController();
		_localHeroAbilityController.GetEmoteUsedObservable().Subscribe(_ => {
				PlayerUsedEmote(true);
				}).AddTo(_postEmoteDisposables);
		// A local-team win triggers a Loss emote and a draw or loss triggers a Win emote, since
		// this hero plays against the local team.
		BattleGameState.ObserveMatchWon().Subscribe(_ => {
				ChooseEmoteToPlay(EmoteCategory.Loss);
		}).AddTo(_postEmoteDisposables);
		BattleGameState.ObserveMatchDrewOrLost().Subscribe(_ => {
				ChooseEmoteToPlay(EmoteCategory.Win);
		}).AddTo(_postEmoteDisposables);
		// An attack range under 4 counts as melee; melee heroes then search with the fixed aggro
		// range of 9 instead of their own range.
		_aiIsMelee = Actor.UnitData.attackRange<4f;
	}

	private void PlayerUsedEmote(bool isResponseToPlayer)
	{
		if (isResponseToPlayer == true) {
			_opponentUsesEmotes = true;
			ChooseEmoteToPlay (EmoteCategory.Random);
		}
	}

	/// <summary>
	/// After a one-second delay, rolls 0–9 and maps the category and roll to an emote index. For
	/// example, Died with roll 5 gives index 5, Random with roll 6 gives 6 % 4 = 2, and rolls 8–9
	/// give nothing for Random. Win, Loss and Died only reply once the opponent has emoted or a
	/// Start emote has fired.
	/// </summary>
	private void ChooseEmoteToPlay(EmoteCategory emoteType)
	{
		Observable.ReturnUnit ().Delay (TimeSpan.FromSeconds (1)).Subscribe (_ => {
			int randomIndex = UnityEngine.Random.Range (0, 10);
			bool applyEmote = false;
			bool cleanUpDelegates = false;
			int emoteIndex = 2;
			switch (emoteType) {
				case AIHero.EmoteCategory.Start:
					if (randomIndex < 4) {
						applyEmote = true;
						// Marking the opponent as an emote user lets later Win, Loss and Died
						// emotes fire.
						_opponentUsesEmotes = true;
						if (randomIndex < 2) {
							emoteIndex = 2;
						} else {
							emoteIndex = 4;
						}

					}
					break;
				case AIHero.EmoteCategory.Win:
					if (_opponentUsesEmotes == true && randomIndex < 8) {
						applyEmote = true;
						cleanUpDelegates = true;
						emoteIndex = 2;
					}
					break;
				case AIHero.EmoteCategory.Loss:
					if (_opponentUsesEmotes == true && randomIndex < 9) {
						applyEmote = true;
						cleanUpDelegates = true;
						if (randomIndex < 5) {
							emoteIndex = 0;
						} else {
							emoteIndex = 5;
						}

					}
					break;
				case AIHero.EmoteCategory.Died:
					if (_opponentUsesEmotes == true && randomIndex < 8) {
						applyEmote = true;
						if (randomIndex < 2) {
							emoteIndex = 0;
						} else if (randomIndex < 4) {
							emoteIndex = 3;
						} else if (randomIndex < 6) {
							emoteIndex = 5;
						} else {
							emoteIndex = 6;
						}

					}
					break;
				case AIHero.EmoteCategory.Random:
					if (randomIndex < 8) {
						applyEmote = true;
						emoteIndex = randomIndex % 4;
					}
					break;
				default:
					break;


			}
			if (applyEmote == true) {
				this.EnemyHero.GetAbilityController().ActivateEmote(Hero.EmoteAbilityAtIndex(emoteIndex), true);
				applyEmote = false;
			}
			if (cleanUpDelegates == true) {
				// Ends every emote subscription after a match-end emote; once a
				// CompositeDisposable is disposed, anything added to it later is disposed at once,
				// so no further emotes play.
				_postEmoteDisposables.Dispose();
			}

		}).AddTo (_postEmoteDisposables);
	}

	/// <summary>
	/// Damage is detected by a negative attempted change; OnUpdate consumes and clears the flag on
	/// its next run. The int cast truncates, so -0.5 becomes 0 and is ignored.
	/// </summary>
	private void AIHeroHealthChanged (GameUnitHealthChangedMessage message)
	{
		int changedAmount = (int)message.AttemptedChange;
		if(changedAmount <0)
		{
			_aiHeroHit=true;
		}
	}

	/// <summary>
	/// Does nothing in the first 5 seconds of the match or while the timer has no value. After
	/// that, it adjusts the drive meters, decays them all, picks the largest, and runs that drive
	/// before the current state.
	/// </summary>
	private void OnUpdate()
	{
		if (MatchTimer.TimeElapsed==null || MatchTimer.TimeElapsed <5) {
			
			return;
		}
		if (_initialSummon== false && _easierModeForFirstThree ==false) {
			UseAbility ();
			_initialSummon = true;
			ChooseEmoteToPlay(EmoteCategory.Start);
		
		}
		Vector3 enemyPos = EnemyHero.GetPosition();
		float enemyDist = enemyPos.SqrXZDistance(transform.position);
		// Raises a meter by 0.1 per second, clamped to 1. Combined with the 0.05 per second decay
		// below, a meter raised every frame nets +0.05 per second, so it goes from 0 to 1 in about
		// 20 seconds.
		Action<Drive> IncDrive = delegate(Drive drive)
		{
			_drives[drive] = Mathf.Clamp01(_drives[drive] + (Time.deltaTime * 0.1f));
		}; 
		// If we have a target structure, and our hero is behind their gates then switch to push
		if(CurrentTarget.IsAlive() && CurrentTarget.UnitType == UnitType.Structure && (EnemyActor.IsDead || Mathf.Sign(EnemyHero.GetPosition().x) != Mathf.Sign(CurrentTarget.GetPosition().x)))
		{
			IncDrive(Drive.Push);
		}

		// The first thing we check if whether or not we've been hit by the enemy.
		// If so, find their nearest target and harry
		if(_aiHeroHit)
		{
			// After a hit, retargets to whatever is closest within SqrCastRange * 2, which is 800
			// with the default CastRange of 20.
			CurrentTarget = Targeter.FindClosestAttackTargetWithinRange(SqrCastRange * 2.0f);
			_aiHeroHit = false;
			if(Actor.GetCurrentNormalizedHealth() == 0) {
				ChooseEmoteToPlay(EmoteCategory.Died);
			}
		}
		// Otherwise, if their hero is close enough to use a basic attack, harry
		else if(EnemyHero.IsAlive() && !EnemyActor.IsDead && enemyDist <= SqrAttackRange)
		{
			IncDrive(Drive.Harry);
			// If the enemy hero is within its own attack range of us, harry jumps straight to
			// full.
			if(enemyDist <= SqrEnemyHeroRange)
			{
				_drives[Drive.Harry] = 1;
			}
		}
		// Default to pushing the lane.
		else
		{
			IncDrive(Drive.Push);
		}

         
		// For now, we have basic retreat support. 
		if(Actor.GetCurrentNormalizedHealth() == 0)
		{
			// At zero health only retreat stays up, so it wins the ByMax below.
			_drives[Drive.Retreat] = 1;
			foreach(var drive in Drives.Where(d => d != Drive.Retreat))
			{
				_drives[drive] = 0;
			}
		}
		else if(Actor.GetCurrentNormalizedHealth() < 0.55f)
		{
			// Below 55% health, retreat grows, harry is cleared, and push and harry also drop by
			// 0.5 per second. Between 0.55 and 0.75 the retreat meter keeps its value, so it does
			// not flicker around a single threshold.
			IncDrive(Drive.Retreat);
			_drives[Drive.Harry] = 0f;
			foreach(var drive in Drives.Where(d => d != Drive.Retreat))
			{
				var val = Time.deltaTime * 0.5f;
				val = Mathf.Clamp01(_drives[drive] - val);
				_drives[drive] = val;
			}
		}
		// Reset our retreat meter if we are above some threshhold
		else if(Actor.GetCurrentNormalizedHealth() > 0.75f)
		{
			_drives[Drive.Retreat] = 0f;
		}

		// If the enemy hero is dead, just push the lanes.
		if(EnemyActor.GetCurrentNormalizedHealth() == 0)
		{
			// With the enemy hero at zero health there is nothing to harry, so push grows instead.
			_drives[Drive.Harry] = 0;
			IncDrive(Drive.Push);
		}
		
		// Naturally sub over time:
		foreach(var drive in Drives)
		{
			// Constant decay of 0.05 per second on every meter, so a drive that stops being fed
			// fades out; a full meter empties in 20 seconds.
			var val = Time.deltaTime * 0.05f;
			var modified = Mathf.Clamp01(_drives[drive] - val);
			_drives[drive] = modified;
		}

		// Next, gather our highest drive:
		var firstDrive = _drives.ByMax(kvp => kvp.Value).Key;
		
		// Mirror in inspector:
		_debugPush = _drives[Drive.Push];
		_debugHarry = _drives[Drive.Harry];
		_debugRetreat = _drives[Drive.Retreat];
		_debugHighestDrive = firstDrive;
		
		// Handle target if (somehow) dead:
		if(CurrentTarget.IsNull() || CurrentTarget.IsDead)
		{
			// Clearing a dead target lets Drive_Push search again and State_Idle take its
			// no-target branch.
			CurrentTarget = null;
		}
		
		// The drive runs first so the state method sees the target or move goal chosen this frame.
		_driveMethods[firstDrive]();
		_stateMethods[_state]();
	}
    
	/// <summary>
	/// True when either gate of the opponent team is missing or dead; Drive_Retreat uses it to pick
	/// a deeper retreat point, and State_Idle uses it to skip defending at the retreat point.
	/// </summary>
	private bool AnyEnemyGateDestroyed()
	{
		var enemyTeam = BattleGameState.OpponentTeam;
		return new[]
		{
			BattleState.GateForTeam(enemyTeam, MapSide.ServerSide.Left),
			BattleState.GateForTeam(enemyTeam, MapSide.ServerSide.Right)
		}.Any(gate => gate.IsNull() || gate.IsDead);
	}
	
	/// <summary>
	/// Picks among the local team's living gates. With two, it takes the lower-health one, or a
	/// random one when health is equal. With one left, it ends the easier mode (cooldown 12–16) and
	/// targets the core; with none, it also targets the core.
	/// </summary>
	private IGameUnit GetTargetStructure()
	{
		var team = BattleGameState.LocalTeam;
		var gates = new[]
		{
			BattleState.GateForTeam(team, MapSide.ServerSide.Left),
			BattleState.GateForTeam(team, MapSide.ServerSide.Right)
		}.Where(gameUnit => gameUnit.IsAlive() && !gameUnit.IsDead).ToArray();
		if (gates.Length == 2)
		{
			// If they are equal, choose randomly or it will impact the enemy hero a little bit more
			if (gates [0].GetCurrentNormalizedHealth () == gates [1].GetCurrentNormalizedHealth ()) {
				int randomIndex = UnityEngine.Random.Range (0, 2);
				return gates [randomIndex];
			} else {
				var gate = gates.ByMin (gameUnit => gameUnit.GetCurrentNormalizedHealth ());
				if (gate.IsAlive ()) {
					return gate;
				}
			}
		}
		else if (gates.Length == 1) {
			if (_easierModeForFirstThree == true) {
				_easierModeForFirstThree = false;
				kMinNextAttack = 12f;
				kMaxNextAttack = 16f;
			}
			return BattleState.CoreForTeam (team);
		}
		return BattleState.CoreForTeam(team);
	}
	
	/// <summary>
	/// Keeps a living target if there is one. Otherwise it searches nearby; if nothing is found, it
	/// either walks to the opponent core's position at z 0 without setting an attack target, or
	/// targets a structure.
	/// </summary>
	private void Drive_Push()
	{
		_withinRetreat = false;
		if (CurrentTarget.IsNull () || !CurrentTarget.IsAlive ()) {
			if (_aiIsMelee) {
				CurrentTarget = Targeter.FindClosestAttackTargetWithinRange (_minimumAggroRange);
			} else {
				CurrentTarget = Targeter.FindClosestAttackTargetWithinRange (Actor.UnitData.attackRange);
			}

			if (CurrentTarget.IsNull () || !CurrentTarget.IsAlive ()) {
				if (Actor.GetCapturePointAvailability () == true) {
					var point = BattleState.CoreForTeam (BattleGameState.OpponentTeam).GetPosition ().WithZ (0.0f);
					Mover.SetMoveGoal (point);
					return;
				} else {
					CurrentTarget = GetTargetStructure ();
				}

			} else {
				// Do nothing, we found an enemy!
			}
		} else {
			// Do nothing, we already have a target and should keep attacking it
		}
		Targeter.SetAttackTarget (CurrentTarget);
	}

	/// <summary>
	/// Always aims at the enemy hero. If that hero is null, the harry meter is zeroed so another
	/// drive wins next frame.
	/// </summary>
	private void Drive_Harry()
	{
		_withinRetreat = false;
		var gameObject = EnemyHero as Component;
		if(gameObject.IsNull())
		{
			_drives[Drive.Harry] = 0;
			return;
		}
		
		var target = gameObject.GetComponent<IGameUnit>();
		CurrentTarget = target;
		
		// We already have a target. Do nothing.
		if(Targeter.GetAttackTarget() == target)
		{
			
		}
		// Target has changed, reassign.
		else
		{
			Targeter.SetAttackTarget(target);	
		}
	}
    
	
	/// <summary>
	/// The retreat point is the opponent core's position with z replaced: -37 if a gate is down, 0
	/// if the enemy actor is behind the gate line, and -30 otherwise.
	/// </summary>
	private void Drive_Retreat()
	{
		var goalPosition = BattleState.CoreForTeam(BattleGameState.OpponentTeam);
		
		var retreatPosition = Vector3.zero;
		
		if(AnyEnemyGateDestroyed())
		{
			retreatPosition = goalPosition.GetPosition().WithZ(-37f);
		}
		else if(BattleState.IsBehindEnemyGateLine(Actor.Team, EnemyActor.GetPosition()))
		{
			retreatPosition = goalPosition.GetPosition().WithZ(0);
		}
		else
		{
			retreatPosition = goalPosition.GetPosition().WithZ(-30);
		}

		bool closeEnoughToRetreat = Agent.CloseEnoughToPointToStop(retreatPosition);
		if(!closeEnoughToRetreat)
		{
			// The move goal is set only while not yet within retreat, so the goal is not re-sent
			// every frame after arrival.
			if(!_withinRetreat)
			{
				CurrentTarget = null;
				Mover.SetMoveGoal(retreatPosition);
			}
			else
			{
				// Already set our goal
			}
		}
		else
		{
			// Once at the point, the flag lets State_Idle and State_Move switch to defending;
			// Drive_Push and Drive_Harry clear it again.
			_withinRetreat = true;
		}
	}

	/// <summary>
	/// Setting the current state again is ignored.
	/// </summary>
	private void SetState(State state)
	{
		if(state == _state)
		{
			return;
		}
		_state = state;
		
		// Dirty debug:
		_debugState = state;
	}
    
	/// <summary>
	/// Runs once: it enables the avoidance agent, enables deck shuffling, lifts the input freeze,
	/// and hands over to Idle.
	/// </summary>
	private void State_Start()
	{
        
		Agent.SetEnabled(true);

		Hero.ShuffleDeck = true;
		Hero.InputFreeze = false;
		SetState(State.Idle);
	}

	/// <summary>
	/// Without a target, it resumes any unfinished move, or else stops. If it is at the retreat
	/// point with the gates intact, it attacks the nearest non-structure within CastRange (20);
	/// otherwise it leaves retreat. With a target, it aims, tries a card, and then moves or attacks
	/// depending on the threat range.
	/// </summary>
	private void State_Idle()
	{
		// Keep moving towards target if appropriate.
		if(CurrentTarget.IsNull())
		{
			if((Mover.MovePosition != null || Mover.MoveTarget.IsAlive()))
			{
				// A living MoveTarget with no MovePosition counts as not arrived, so the state
				// switches to Move.
				bool closeEnoughToRetreat = Mover.MovePosition != null && Agent.CloseEnoughToPointToStop((Vector3)Mover.MovePosition);
				if(!closeEnoughToRetreat)
				{
					SetState(State.Move);
					return;
				}
			}

			Mover.Stop();
			
			if(!AnyEnemyGateDestroyed() && _withinRetreat)
			{
				CurrentTarget = Targeter.FindClosestAttackTargetWithinRange(CastRange);
				if (CurrentTarget.IsNull () || !CurrentTarget.IsAlive () || CurrentTarget.UnitType == UnitType.Structure) {
					_withinRetreat = false;
				} else {
					SetState(State.Attack);
				}
			}
			
			return;
		}
		
		var targetPosition = CurrentTarget.GetPosition();
		
		Targeter.SetAttackTarget(CurrentTarget);
		
		if(targetPosition.SqrXZDistance(transform.position) < SqrCastRange)
		{
			if (CanUseAbility())
			{
				UseAbility();
			}
			else
			{
				// Don't use ability...
			}
		}

		// A melee hero, for example, moves when the target is farther than 10 units, since (9 +
		// 1)² = 100.
		if(targetPosition.SqrXZDistance(transform.position) > SqrThreatRange)
		{
			// Be sure to set the new position if we are still targeting.
			Mover.SetMoveGoal(targetPosition);
			SetState(State.Move);
		}
		else
		{
			SetState(State.Attack);
		}
	}

	/// <summary>
	/// Advances the mover and, on arrival, goes to Attack at a retreat point or to Idle otherwise.
	/// In the same frame it can still switch to Attack if the target is within attack range.
	/// </summary>
	private void State_Move()
	{
		Mover.TryMove();

		if(Mover.MovePosition == null || Agent.CloseEnoughToPointToStop((Vector3)Mover.MovePosition))
		{
			if(_withinRetreat)
			{
				SetState(State.Attack);
			}
			else
			{
				SetState(State.Idle);
			}
			Mover.Stop();
		}
		
		if(CurrentTarget.IsNull())
		{
			return;
		}
		
		var attackRange = SqrAttackRange;
		var distToTarget = CurrentTarget.GetPosition().SqrXZDistance(transform.position);
		if (distToTarget > CastRange) {
			// Looks for a closer living unit within attack range and, if one is found, retargets
			// and measures again.
			var target = Targeter.FindClosestAttackTargetWithinRange (SqrAttackRange);
			if (!target.IsNull () && target.IsAlive ()) {
				CurrentTarget = target;
				Targeter.SetAttackTarget (CurrentTarget);
				distToTarget = CurrentTarget.GetPosition ().SqrXZDistance (transform.position);
			}
		}
		if(distToTarget < attackRange)
		{
			// We are in range, so we'll come to a complete stop.
			Mover.Stop();
			SetState(State.Attack);
		}
	}

	/// <summary>
	/// Drops to Idle when the target is gone. It plays a card inside cast range once the cooldown
	/// has passed, basic-attacks inside attack range, and otherwise chases the target's current
	/// position.
	/// </summary>
	private void State_Attack()
	{
		if(CurrentTarget.IsNull() || CurrentTarget.IsDead)
		{
			// Just become idle if our target is bad/gone.
			// The other AI's will handle retargeting
			SetState(State.Idle);
			return;
		}
		// Below 20% health the retreat flag is cleared, so idling at the retreat point no longer
		// defends.
		if (Actor.GetCurrentNormalizedHealth () < 0.2f) {
			_withinRetreat = false;
		}
		var position = CurrentTarget.GetPosition();
		var distance = position.SqrXZDistance(transform.position);
		
		// If appropriate, use cards:
		if(distance <= SqrCastRange && CanUseAbility())
		{
			UseAbility();
		}
		
		if(distance <= SqrAttackRange)
		{
			// If the enemy has dashed to us, attack him!
			Actor.TryBasicAttack(CurrentTarget, true, false);
		}
		else
		{
			// If the enemy has dashed away, go where he went
			if(CurrentTarget.UnitType == UnitType.Hero || distance > SqrAttackRange)
			{
				SetState(State.Move);		
				Mover.SetMoveGoal(position);
			}
		}
	}
    
	/// <summary>
	/// Only _disposables is disposed here; the emote subscriptions end separately, after a
	/// match-end emote.
	/// </summary>
	private void Despawn()
	{
		_disposables.Dispose();
	}
	
	private void OnDestroy()
	{
		Despawn();
	}

	/// <summary>
	/// _nextAttackTime starts at 0, so the first check always passes.
	/// </summary>
	private bool CanUseAbility()
	{
		return Time.time >= _nextAttackTime;
	}
    
	/// <summary>
	/// Tries a shuffled copy of the equipped cards and plays the first usable one. Before the
	/// opening summon, only spawn cards qualify. If no card is played, the cooldown is left
	/// unchanged, so the next call tries again.
	/// </summary>
	private void UseAbility()
	{
		List<string> listOfCards = new List<string>(Hero.EquippedCards);
		listOfCards = listOfCards.Shuffle<string>();

		foreach (string equippedCard in listOfCards) {
			if (Hero.CanUseCard (equippedCard) == UseCardResult.Ok) {
				bool cardReady = true;
				if (!_initialSummon && (CheckForSpawnAbility (equippedCard) == false)) {
					cardReady = false; 
				}
				if (cardReady) {
					// For example, at t = 30 in easier mode the next card comes between 35 and 42
					// seconds.
					_nextAttackTime = Time.time + UnityEngine.Random.Range(kMinNextAttack,kMaxNextAttack);
					var usePosition = CalculateUsePosition (equippedCard);

					//We need usePosition in a screen space, eventually needs to be transformed back in the HeroController
					Vector3 sceenSpaceUsePosition = Camera.main.WorldToScreenPoint (usePosition);

					Hero.UseCard (equippedCard, sceenSpaceUsePosition, true);
					SetState (State.Idle);
					break;
				}
			}
		} 
	}

	/// <summary>
	/// A card counts as a spawn when its first ability id contains "spawn", using a case-sensitive
	/// match.
	/// </summary>
	private bool CheckForSpawnAbility(string cardId)
	{
		var card = CardDataTable.GetValue (cardId);

		//At the moment, there is only one ability on cards
		AbilityData ability = AbilityDataTable.GetValue(card.abilityId[0]);

		string abilityId = ability.abilityId;
		if (abilityId.Contains ("spawn")) {
			return true;
		}
		return false;

	}

	/// <summary>
	/// Ids ending in "gen" (any case) go 5 units behind the hero on z. Other spawns go 2 units
	/// ahead after the opening summon, or at our core before it. Non-spawn cards go to a living
	/// target, or else to the hero's own position.
	/// </summary>
	private Vector3 CalculateUsePosition(string cardId)
	{
		var card = CardDataTable.GetValue(cardId);
		
		//At the moment, there is only one ability on cards
		AbilityData ability = AbilityDataTable.GetValue(card.abilityId[0]);
        
        
		string abilityId = ability.abilityId;
		if (abilityId.Contains ("spawn")) {
			if (abilityId.EndsWith("gen", StringComparison.OrdinalIgnoreCase)) {
				return Hero.GetPosition().ShiftZ(-5f);
			}

			if (_initialSummon == true) {
				return Hero.GetPosition().ShiftZ(2f);
            	}

			return BattleState.GetCorePosition(Actor.Team);
		}

		// only cast overload on things that can be attacked and are alive
		if(CurrentTarget != null && CurrentTarget.IsAlive())
		{
			return CurrentTarget.GetPosition();
		}
		
		return Hero.GetPosition();
	}
    
	/// <summary>
	/// A ranged hero with attack range 6 gives (6 + 1)² = 49.
	/// </summary>
	private float SqrThreatRange
	{
		get
		{
			if (_aiIsMelee == true) {
				return Mathf.Pow (_minimumAggroRange+1, 2.0f);
			}
			return Mathf.Pow (this.Actor.UnitData.attackRange+1, 2.0f);
		}
	}
	
	/// <summary>
	/// 400 with the default CastRange of 20.
	/// </summary>
	private float SqrCastRange
	{
		get
		{
			return Mathf.Pow(CastRange, 2.0f);
		}
	}

	private float SqrAttackRange
	{
		get
		{
			return Mathf.Pow(Actor.UnitData.attackRange, 2.0f);
		}
	}

	private float SqrEnemyHeroRange
	{
		get
		{
			return Mathf.Pow(EnemyActor.UnitData.attackRange, 2.0f);
		}
	}
	
	private IGameUnit CurrentTarget
	{
		get { return _currentTarget; }
		set
		{
			_currentTarget = value;
			
			// Dirty debug:
			_debugCurrentTarget = _currentTarget.IsAlive() ? (_currentTarget as Component).gameObject : null;
		}
	}
	
	
	/// <summary>
	/// Each call enumerates all Drive values again.
	/// </summary>
	private IEnumerable<Drive> Drives
	{
		get
		{
			return (IEnumerable<Drive>)Enum.GetValues(typeof(Drive));
		}
	}
    
	/// <summary>
	/// The hero of the local team, looked up again on every access.
	/// </summary>
	private IHero EnemyHero
	{
		get
		{
			return BattleState.HeroForTeam(BattleGameState.LocalTeam);
		}
	}

	private IActor EnemyActor
	{
		get
		{
			return (EnemyHero as Component).GetComponent<IActor>();
		}
	}

    
	/// <summary>
	/// Resolved through InstanceProvider on every access.
	/// </summary>
	private IBattleState BattleState
	{
		get
		{
			return InstanceProvider.Get<IBattleState>();
		}
	}

	private IBattleGameState BattleGameState
	{
		get
		{
			return InstanceProvider.Get<IBattleGameState>();
		}
	}

	private CardDataTable CardDataTable
	{
		get { return FortressDataCache.GetTable<CardDataTable>(); }
	}

	private AbilityDataTable AbilityDataTable
	{
		get { return FortressDataCache.GetTable<AbilityDataTable>(); }
	}

	private bool _aiHeroHit;
	/// <summary>
	/// True once the retreat point has been reached; cleared by Drive_Push, Drive_Harry, low health
	/// in Attack, and Idle when there is nothing to defend.
	/// </summary>
	private bool _withinRetreat;
	private bool _aiIsMelee;
	/// <summary>
	/// Set after the first card play in OnUpdate; until then, UseAbility only plays spawn cards.
	/// </summary>
	private bool _initialSummon;
	private bool _opponentUsesEmotes;    
	private IAbilityController _localHeroAbilityController;
	private Dictionary<Drive, float> _drives;

	/// <summary>
	/// Mostly compared after squaring through SqrCastRange.
	/// </summary>
	private float CastRange = 20f;

	/// <summary>
	/// Card cooldown bounds in seconds, replaced by easier-mode values in OnInject and
	/// GetTargetStructure.
	/// </summary>
	private float kMinNextAttack = 1f;
	private float kMaxNextAttack = 5f;

	private float _minimumAggroRange = 9f;

	private bool _easierModeForFirstThree;

	[SerializeField]
	private IGameUnit _currentTarget;
	private float _nextAttackTime;
	
	private State _state;

	/// <summary>
	/// Replaced with the real mappings in OnInject.
	/// </summary>
	private Dictionary<State, Action> _stateMethods = new Dictionary<State, Action>();
	private Dictionary<Drive, Action> _driveMethods = new Dictionary<Drive, Action>();
	
	private CompositeDisposable _disposables = new CompositeDisposable();
	private CompositeDisposable _postEmoteDisposables = new CompositeDisposable ();

	[Inject] private IInstanceProvider InstanceProvider;
	[Inject] private IMatchTimer MatchTimer;
	[Inject] IFortressDataCache FortressDataCache;

	[Inject(Id = "FromComponent")]
	private IRVOAgent Agent;
	
	[Inject(Id = "FromComponent")]
	private IMover Mover;

	[Inject(Id = "FromComponent")]
	private IActor Actor;

	[Inject(Id = "FromComponent")]
	private IHero Hero;

	[Inject(Id = "FromComponent")]
	private ITargeter Targeter;
}
