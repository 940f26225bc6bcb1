/*
 * Runs one battle hero: it turns screen presses into move goals, turns card plays into ability
 * casts with resolved aim points, and keeps the hero's card deck in order. When the injected
 * Entity raises OnInitialized, Initialize builds the card and ability maps, equips abilities, and
 * gathers update, input and ability-used subscriptions into one CompositeDisposable. Despawn
 * clears those maps and disposes that composite. Each ability the AbilityController reports flows
 * into OnAbilityActivated, which moves a used deck card to the back and, for an authoritative
 * networked hero, records the deck state. Whether the hero is local decides if it reads touch
 * input, shows a target indicator and moves or basic-attacks every frame, or only plays death and
 * revive sounds.
 */
using Pathfinding;
using Pathfinding.RVO;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// Unity adds any listed component that is missing whenever Hero is added to a GameObject.
/// </summary>
[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(EnergyTracker))]
[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(EntityHeroHealth))]
[RequireComponent(typeof(AbilityController))]
[RequireComponent(typeof(RVOController))]
[RequireComponent(typeof(IRVOAgent))]
[RequireComponent(typeof(UnitAvoidance))]
[RequireComponent(typeof(Targeter))]
[RequireComponent(typeof(Mover))]
[RequireComponent(typeof(UnitGhostEffects))]
[RequireComponent(typeof(StatusConditionController))]
[RequireComponent(typeof(StatusConditionContainer))]
[RequireComponent(typeof(ShapeCollider))]
[RequireComponent(typeof(Circle))]
[RequireComponent(typeof(EntityTransformSync))]
[RequireComponent(typeof(HeroReviveComponent))]
public class Hero : MonoBehaviour, IHero, ITransform
{
	/// <summary>
	/// Cached through UnityObjectManager in OnInject and instantiated in Initialize for a local
	/// hero only.
	/// </summary>
	[SerializeField]
	private GameObject _targetIndicatorPrefab;
	
	/// <summary>
	/// World-space radius around a pressed point within which GetUnitAtLocation looks for an enemy
	/// to chase.
	/// </summary>
	private const float kFingerRadius = 1.0f;
	/// <summary>
	/// Size of the playable hand at the front of the deck list; CanUseCard rejects a deck card at
	/// this index or later, and OnAbilityActivated pulls the card at this index into the hand.
	/// </summary>
	private const int kDeckCardsInHand = 4;

	/// <summary>
	/// Supplies EmoteAbilityAtIndex for indices 0 to 3.
	/// </summary>
	[SerializeField]
	private string[] _equippedEmoteAbilities;

	/// <summary>
	/// Static, so UseCard logs its spawn warning once across every Hero instance, not once per
	/// hero.
	/// </summary>
	private static bool _debugSpawnWarning;
	private const int kLayerMaskForConditionalPass = ~(1 << 9);
	private GameObject _instantiatedTargetIndicator;
	private ITargetIndicator _targetIndicator;

	[Inject(Id = "FromComponent")]
	private IActor Actor;
	[Inject(Id = "FromComponent")]
	private IEntity Entity;
	[Inject(Id = "FromComponent")]
	private IMover Mover;
	[Inject(Id = "FromComponent")]
	private IRVOAgent RVOAgent;
	[Inject(Id = "FromComponent")]
	private ITargeter Targeter;
	[Inject(Id = "FromComponent")]
	private IEntityHeroHealth EntityHealth;
	[Inject(Id = "FromComponent")]
	private IHeroReviveComponent HeroRevive;
	[Inject(Id = "FromComponent")]
	private IAbilityController AbilityController;
	[Inject(Id = "FromComponent")]
	private UnitGhostEffects UnitGhostEffects;
	[Inject(Id = "FromComponent")]
	private IEnergyTracker EnergyTracker;
	[Inject]
	private IMenuStack MenuStack;
	[Inject(Id = "PopupStack")]
	private IMenuStack PopupStack;
	[Inject]
	private IBattleMatchParticipants BattleMatchParticipants;
	[Inject]
	private IBatchManager BatchManager;
	[Inject]
	private CurrentMatchParameters CurrentMatchParameters;
	[Inject]
	private ITeamUtility TeamUtility;
	[Inject]
	private IBattleState BattleState;
	[Inject]
	private IBattleGameState BattleGameState;
	[Inject]
	private IBattleNavigation BattleNavigation;
	[Inject]
	private ICamera Camera;
	[Inject]
	private IFortressDataCache FortressDataCache;
	[Inject]
	private IQuadCollisionManager QuadCollisionManager;
	[Inject]
	private IThrottledUpdateManager ThrottledUpdateManager;
	[Inject]
	private ITouchInput TouchInput;
	[Inject]
	private IUnityObjectManager UnityObjectManager;
	[Inject]
	private IUpdateManager UpdateManager;
	[Inject]
	private SmartConsole SmartConsole;
	[Inject]
	private ITutorialStepManager TutorialStepManager;
	[Inject]
	private ITimerManager TimerManager;
	[Inject]
	private IAbilityUtility AbilityUtility;
	[Inject]
	private IMatchTimer MatchTimer;
	[Inject]
	private IAudioManager AudioManager;
	[Inject]
	private IDesignDataManager DesignDataManager;
	[Inject]
	private IEntityManager EntityManager;
	[Inject]
	private ILocalizationManager LocalizationManager;
	[Inject]
	private IPinataTextManager PinataTextManager;

	/// <summary>
	/// Horizontal plane through the origin with an upward normal; ScreenToWorldPosition projects
	/// screen points onto it.
	/// </summary>
	private readonly Plane _groundPlane = new Plane(Vector3.up, Vector3.zero);
	/// <summary>
	/// Maps ability id to card id for deck cards and the weapon; Initialize fills it with Add, so
	/// two cards giving the same ability id make Add throw, and Despawn clears it so a later
	/// Initialize starts empty.
	/// </summary>
	private Dictionary<string, string> _cardByAbilityId = new Dictionary<string, string>();
	/// <summary>
	/// Keyed by the int value of a CardType; the deck list is ordered with the hand first and the
	/// waiting cards after it.
	/// </summary>
	private Dictionary<int, List<string>> _cardsByType = new Dictionary<int, List<string>>();

	/// <summary>
	/// Set by UseCard for abilities with an interruptDelay and cleared by a timer after that delay;
	/// CanUseCard returns Blocked while it is true.
	/// </summary>
	public bool AbilityIsBlockingCardUse { get; private set; }

	/// <summary>
	/// Indices up to 3 read the serialized array directly, so a negative index reaches that array
	/// lookup as well.
	/// </summary>
	public string EmoteAbilityAtIndex(int index)
	{
		if (index <= 3)
		{
			return _equippedEmoteAbilities[index];
		}

		// Quote abilities are only elligible for values greater than 3.
		string returnValue = string.Empty;

		switch(index)
		{
			case 4:
				returnValue = "emote_quote1";
				break;
			case 5:
				returnValue = "emote_quote2";
				break;
			case 6:
				returnValue = "emote_quote3";
				break;
			// Any index above 6 falls here; for example 9 returns "emote_quote1".
			default:
				returnValue = "emote_quote1";
				break;
		}

		return returnValue;
	}

	/// <summary>
	/// In single player the hero is local when its team is the local team; in a networked match it
	/// is local when its entity has authority.
	/// </summary>
	public bool IsLocalHero
	{
		get
		{
			bool isSinglePlayer = CurrentMatchParameters.SinglePlayer;
			bool isLocalTeam = isSinglePlayer && Actor.Team == BattleGameState.LocalTeam;
			bool hasAuthority = !isSinglePlayer && Entity.HasAuthority;
			return isLocalTeam || hasAuthority;
		}
	}

	/// <summary>
	/// Guards run in a fixed order, and any of them drops the press: menu or popup transitions,
	/// InputFreeze, move-block areas, knockback, post-tutorial motion blocks, no ground hit, and
	/// the camera toggle. Only then does the press become a move goal: the enemy gate, an enemy
	/// unit near the point, or the nearest walkable point.
	/// </summary>
	public void OnPress(Vector2 screenPosition)
	{
		if(MenuStack.Pushing || MenuStack.Popping || 
		   PopupStack.Pushing || PopupStack.Popping || 
		   InputFreeze)
		{
			return;
		}

		// The loop sets the flag for any alive blocker containing the point; finding more than one
		// gives the same result.
		bool pressedInMoveBlocker = false;
		foreach(BoxCollider2D colider in ((BattleGameState)BattleGameState).HeroMoveBlockAreas)
		{
			if(colider.IsAlive() && colider.OverlapPoint(screenPosition))
			{
				pressedInMoveBlocker = true;
			}			
		}

		// A press outside the blockers also closes an open emote picker and then keeps going into
		// the movement logic.
		if(!pressedInMoveBlocker)
		{
			var emoteToggle = ((BattleGameState)BattleGameState).EmoteToggle;
			if(emoteToggle != null && emoteToggle.Mode == EmoteToggleUI.ModeName.Emotes)
			{
				emoteToggle.HandleToggle();
			}
		}
		else
		{
			return;
		}

		if(RVOAgent.IsAlive() && ((RVOHeroAgent)RVOAgent).KnockbackOn)
		{
			return;
		}
		
		// This only blocks movement after the tutorial has finished.	
		if(MatchTimer.BlockHeroMotion && TutorialStepManager.TutorialDone)
		{
			return;
		}
		if(TouchInput.TouchUpdateDisabled && TutorialStepManager.TutorialDone)
		{
			return;
		}

		var screenPositionWorld = ScreenToWorldPosition(screenPosition);
		if(!screenPositionWorld.HasValue)
		{
			return;
		}
		
		// While the camera toggle is on, the press only shows a red blocked message; for 0.1 s
		// after it turns off, presses are dropped without a message.
		if(((BattleGameState)BattleGameState).CameraToggle.IsAlive())
		{
			if(((BattleGameState)BattleGameState).CameraToggle.Activated)
			{
				PinataTextManager.ShowTextAt(LocalizationManager.Localize("hero_card_blocked"), screenPositionWorld.Value, Color.red);
				return;
			}
			else if(Time.time < ((BattleGameState)BattleGameState).CameraToggle.LastDeactivateTime + 0.1f)
			{
				return;
			}
		}
		
		// A press past the enemy gate line, made while the hero is still in front of it, targets
		// that side's gate when the gate entity is alive and found by the EntityManager.
		if(!BattleState.IsBehindEnemyGateLine(BattleGameState.LocalTeam, transform.position) &&
			BattleState.IsBehindEnemyGateLine(BattleGameState.LocalTeam, screenPositionWorld.Value))
		{
			var enemyGate = BattleState.GateForTeam(BattleGameState.OpponentTeam, BattleState.SideForPosition(screenPositionWorld.Value));
		
			// Can only attack gate if gate is alive
			if(enemyGate.IsAlive() && !enemyGate.IsDead && EntityManager.FindEntity(enemyGate.UniqueIdentifier).IsAlive())
			{
				float distanceAway = (enemyGate.GetPosition() - screenPositionWorld.Value).WithY(0f).sqrMagnitude;

				// 121 is a squared distance, so the press must land within 11 units of the gate on
				// the XZ plane; a press 10 units away gives 100 and targets the gate.
				if(distanceAway < 121f)
				{
					Mover.SetMoveGoal(enemyGate);
					return;
				}
			}
		}
		
		var unit = GetUnitAtLocation(screenPositionWorld.Value);
		
		// The current ability effect is interrupted only when no effect is pending and UseCard's
		// one-second UsingAbility window is over.
		if(!AbilityController.EffectPending && !Mover.RVOController.UsingAbility)
		{
			// Right when you click move, we destroy the existing effect, allowing you to switch movements
			AbilityController.Interrupt();
		}
		
		if(unit == null)
		{
			// With no enemy under the finger, the goal snaps to the nearest walkable node whose
			// tags this team may cross, keeping the pressed point's height.
			Vector3 nearestUnblockedPosition = screenPositionWorld.Value;

			NNConstraint nnConstraint = new NNConstraint();
			nnConstraint.distanceXZ = true;
			nnConstraint.constrainTags = true;
			nnConstraint.constrainWalkability = true;
			nnConstraint.tags = BattleNavigation.GetTraversableTags(Actor.Team);
			nearestUnblockedPosition = AstarPath.active.GetNearest(nearestUnblockedPosition, nnConstraint).clampedPosition.WithY(nearestUnblockedPosition.y);

			Mover.SetMoveGoal((Vector3?)nearestUnblockedPosition);
		}
		else
		{
			Mover.SetMoveGoal(unit);
		}
	}

	/// <summary>
	/// Returns null when no valid enemy lies within kFingerRadius of the point.
	/// </summary>
	private IGameUnit GetUnitAtLocation( Vector3 worldPosition )
	{
		var shapes = QuadCollisionManager.OverlapCircle(worldPosition, kFingerRadius);
		
		// OrderBy is stable and gives heroes key 0, so an enemy hero under the finger wins over
		// any other unit, and otherwise the overlap order is kept.
		var targets = (from checkShape in shapes
			select checkShape.GetComponent<IGameUnit>() into gameUnit
			where gameUnit != null
			where Targeter.IsValidEnemy(gameUnit)
			select gameUnit)
			.Distinct()
			.OrderBy(gameUnit => ((Component)gameUnit).GetComponent<Hero>() == null ? 1 : 0);
		
		return targets.FirstOrDefault();
	}

	/// <summary>
	/// Returns an empty string while no card lists exist (before Initialize or after Despawn) and
	/// null for an index past the end of the type's list.
	/// </summary>
	public string CardIdForIndex(CardType type, int index)
	{
		if(_cardsByType.Count == 0)
		{
			return String.Empty;
		}

		var cardsOfType = _cardsByType[(int)type];

		if(index < cardsOfType.Count)
		{
			return cardsOfType[index];
		}
		else
		{
			return null;
		}
	}

	[Inject(Id = "FromComponent")]
	public IStatusConditionContainer StatusConditionContainer { get; set; }

	public float? TimeUntilRespawn()
	{	
		return HeroRevive.TimeUntilRespawn();
	}

	/// <summary>
	/// The int cast drops the fraction, so 3.9 available energy reads as 3.
	/// </summary>
	public int EnergyAvailable
	{
		get { return (int)EnergyTracker.EnergyAvailable; }
	}

	public int EnergyMax
	{
		get { return (int)EnergyTracker.TotalPoints; }
	}

	/// <summary>
	/// Checks run in order: any offscreen overlay, knockback, match-end or interrupt-delay blocks,
	/// unknown card, deck rules, and finally the AbilityController's own verdict for the card's
	/// ability.
	/// </summary>
	public CanUseCondition CanUseCard(string cardId)
	{
		if(OffscreenIndicatorOverlay.AnyOverlayActivated)
		{
			return CanUseCondition.Blocked;
		}
		
		if(RVOAgent != null && RVOAgent.IsAlive() && ((RVOHeroAgent)RVOAgent).KnockbackOn)
		{
			return CanUseCondition.Blocked;
		}

		// Blocked when match timer ended or countdown is ending
		if(MatchTimer.BlockCardUse || BattleGameState.MatchWillEnd || AbilityIsBlockingCardUse)
		{
			return CanUseCondition.Blocked;
		}
		
		//
		// Check if card exists
		//
		var cardData = CardDataForId(cardId);
		
		if(cardData.IsNull())
		{
			return CanUseCondition.NotEquipped;
		}

		// A deck card needs AllowUseDeck and must sit in the first kDeckCardsInHand entries of the
		// list stored under key 2; if that key is absent or the card is further back, it counts as
		// not equipped.
		if(cardData.cardType == CardType.Deck)
		{
			// Deck Blocked/In use
			if(!AllowUseDeck)
			{
				return CanUseCondition.Blocked;
			}
			else if(_cardsByType.ContainsKey(2))
			{
				// Deck cards that aren't in the hand move to the end of the deck
				if (_cardsByType[2].IndexOf(cardId) >= kDeckCardsInHand) 
				{
					return CanUseCondition.NotEquipped;
				}
			}
			else
			{
				return CanUseCondition.NotEquipped;
			}
		}
		
		string abilityId = AbilityIdForCardId(cardId);

		return this.AbilityController.CanUseAbility(abilityId);
	}

	public float GetAbilityCooldown(string abilityId)
	{
		return this.AbilityController.GetAbilityCooldown(abilityId);
	}

	public float GetAbilityCooldownNormalized(string abilityId) {
		return this.AbilityController.GetAbilityCooldownNormalized(abilityId);
	}

	public float MaxRange
	{
		get { return Actor.UnitData.maxRange; }
	}

	public float AttackRange
	{
		get { return Actor.UnitData.attackRange; }
	}

	public bool ShuffleDeck { get; set; }
	public bool AllowUseDeck { get; set; }
	public bool InputFreeze { get; set; }

	/// <summary>
	/// Returns the live deck list, so callers see the reordering OnAbilityActivated performs.
	/// </summary>
	public IEnumerable<string> EquippedCards
	{
		get { return _cardsByType[(int)CardType.Deck]; }
	}

	public IEnergyTracker GetEnergyTracker()
	{
		return EnergyTracker;
	}

	public IMover GetMover()
	{
		return Mover;
	}

	public IAbilityController GetAbilityController()
	{
		return AbilityController;
	}

	/// <summary>
	/// Null input gives null; a ray that misses the ground plane (parallel to it, or with the plane
	/// behind the camera) logs a warning and gives null.
	/// </summary>
	public Vector3? ScreenToWorldPosition(Vector3? screenPosition)
	{
        if(screenPosition == null)
        {
            return null;
        }

        var ray = Camera.main.ScreenPointToRay(screenPosition.Value);

        float rayDistance;

        if (!_groundPlane.Raycast(ray, out rayDistance))
        {
            Debug.LogWarning("No raycast hit");
            return null;
        }

        return ray.GetPoint(rayDistance);
	}

	/// <summary>
	/// Resolves an aim point from the press, or from the hero's facing and current goals when there
	/// is none, adjusts it per targeting type, turns the hero toward it and asks the
	/// AbilityController to cast.
	/// </summary>
	public void UseCard(string cardId, Vector3? screenPosition = null, bool isAI = false)
	{
		if(RVOAgent != null && RVOAgent.IsAlive() &&  ((RVOHeroAgent)RVOAgent).KnockbackOn)
		{
			return;
		}

		// Any condition other than Ok, including Blocked, stops the cast with an error log.
		if(CanUseCard(cardId) != CanUseCondition.Ok)
		{
			Debug.LogError("Erroneous card use attempt!");
			return;
		}

		string abilityId = AbilityIdForCardId(cardId);
		var ability = AbilityDataForId(abilityId);
		bool isTutorialProxyCast = false;

		// Ability ids containing "paratrooper" set a flag that is passed to
		// PullOutOfNoSpellArea_ForCastable.
		if(abilityId.Contains("paratrooper"))
		{
			isTutorialProxyCast = true;
		}

		// UsingAbility stays true for one second, and during that second OnPress does not
		// interrupt the new effect.
		if(!ability.channeled)
		{
			Mover.RVOController.UsingAbility = true;

			this.TimerManager.ObserveAfter(1f).Subscribe(() => Mover.RVOController.UsingAbility = false).AddTo(_disposables);
		}

		if(ability.interruptDelay.HasValue)
		{
			// Delays of 0.01 s or less never block card use.
			if(ability.interruptDelay.Value > 0.01f)
			{
				float delay = ability.interruptDelay.Value;

				AbilityIsBlockingCardUse = true;

				this.TimerManager.ObserveAfter(delay).Subscribe( () => AbilityIsBlockingCardUse = false ).AddTo(_disposables);
			}
		}

        var worldPosition = ScreenToWorldPosition(screenPosition);

		// Without aim input, target ahead of the hero, then the current move goal or attack target.
		if (screenPosition == null)
		{
			if(ability.abilityType == AbilityType.Weapon)
			{
				// The angle equals the hero's yaw minus a full turn, so the offset points along
				// the hero's facing; at yaw 90 the angle is -3π/2, sin is 1 and cos is 0, giving
				// (8, 0, 0), eight units along +X.
				float angle = ((360f - transform.rotation.eulerAngles.y) * Mathf.PI) / 180f;
				angle = -angle;
				Vector3 offset = new Vector3(0f, 0f, 8f);
				float newX = offset.z * Mathf.Sin( angle ) + offset.x * Mathf.Cos( angle );
				float newZ = offset.z * Mathf.Cos( angle ) - offset.x * Mathf.Sin( angle );
				worldPosition = transform.position + new Vector3(newX, 0f, newZ);
			}
			else
			{
				float angle = ((360f - transform.rotation.eulerAngles.y) * Mathf.PI) / 180f;
				angle = -angle;
				Vector3 offset = new Vector3(0f, 0f, 4f);
				float newX = offset.z * Mathf.Sin( angle ) + offset.x * Mathf.Cos( angle );
				float newZ = offset.z * Mathf.Cos( angle ) - offset.x * Mathf.Sin( angle );
				worldPosition = transform.position + new Vector3(newX, 0f, newZ);
			}

            // The point ahead of the hero is only a fallback: a live move target, then a move
            // position, then a living attack target each replace it in that order of preference.
            var attackTarget = Targeter.GetAttackTarget();

            if(Mover.MoveTarget.IsAlive())
            {
                worldPosition = Mover.MoveTarget.GetPosition();
            }
            else if(Mover.MovePosition.HasValue)
            {
                worldPosition = Mover.MovePosition.Value;
            }
            else if (attackTarget.IsAlive() && !attackTarget.IsDead)
            {
                worldPosition = attackTarget.GetPosition();
            }
        }
        else if(ability.abilityType == AbilityType.Weapon)
        {
			// With a press, weapon abilities adjust the point only for CastableSpace; other weapon
			// targeting types keep the raw ground projection.
			if(ability.targetingType == TargetingType.CastableSpace)
			{
				if(ability.raycast)
				{
					worldPosition = AbilityUtility.PullOutOfCollidingArea_ForWeapon(ScreenToWorldPosition(screenPosition));
				}
				else
				{
					worldPosition = AbilityUtility.PullOutOfNoSpellArea_ForWeapon(ScreenToWorldPosition(screenPosition));
				}
			}
        }
		else if((ability.targetingType == TargetingType.SpawnableSpace || ability.targetingType == TargetingType.CastableSpace))
		{
			// Spawn and cast points are pulled out of colliding areas for raycast abilities and
			// out of no-spell areas otherwise.
			if(ability.raycast)
			{
				worldPosition = AbilityUtility.PullOutOfCollidingArea_ForCastable(ScreenToWorldPosition(screenPosition));
			}
			else
			{
				worldPosition = AbilityUtility.PullOutOfNoSpellArea_ForCastable(ScreenToWorldPosition(screenPosition), isTutorialProxyCast, isAI);
			}
		}

		// Enemy targeting prefers a living attack target and falls back to the resolved world
		// point.
		if (ability.targetingType == TargetingType.Enemy)
		{
			var attackTarget = Targeter.GetAttackTarget();

			if (attackTarget.IsAlive() && !attackTarget.IsDead)
			{
				UseAbilityAtTarget(abilityId, attackTarget);
			}
			else
			{
                UseAbilityAtTarget(abilityId, worldPosition.Value);
			}
		}
		else if (ability.targetingType == TargetingType.SpawnableSpace)
		{
			// The flag is static, so this warning appears once for every hero in the process.
			if(!_debugSpawnWarning)
			{
				Debug.LogWarning("TODO: Get valid radius for unitId");
				_debugSpawnWarning = true;
			}

			UseAbilityAtTarget(abilityId, worldPosition.Value);
		}
		else if (ability.targetingType == TargetingType.CastableSpace || ability.targetingType == TargetingType.RandomHotspot)
		{
			if (worldPosition != null)
			{
				bool isWeapon = (ability.abilityType == AbilityType.Weapon);

                Vector3 checkPosition = worldPosition.Value;
                // The nudge is an approximately unit step from the point toward the hero on the XZ
                // plane; a point exactly on the hero has no direction, so the team's forward is
                // used.
                Vector3 nudge = (transform.position.WithY(0f) - checkPosition.WithY(0f)).NormApprox_XZ();
				if (nudge == Vector3.zero)
				{
					nudge = TeamUtility.TeamForward(Actor.Team);
				}
                // The point is walked at most 20 steps toward the hero until IsValidCastableSpace
                // accepts it; with a unit nudge, a point 25 units out can move back by at most 20
                // units.
                for(int i = 20; i > 0 && !IsValidCastableSpace(checkPosition, isWeapon); --i)
                {
                    checkPosition += nudge;
                }

				if(ability.raycast)
				{
                    checkPosition = AbilityUtility.PullOutOfCollidingArea_ForCastable(checkPosition).Value;
				}
				else
				{
                    checkPosition = AbilityUtility.PullOutOfNoSpellArea_ForCastable(checkPosition, isTutorialProxyCast, isAI).Value;
				}

				UseAbilityAtTarget(abilityId, checkPosition);
			}
			else
			{
				// With no world point, the cast goes to the current attack target, which may be
				// null.
				UseAbilityAtTarget(abilityId, Targeter.GetAttackTarget());
			}
		}
		else if (ability.targetingType == TargetingType.AnySpace)
		{
			if (worldPosition != null)
			{
				UseAbilityAtTarget(abilityId, worldPosition.Value);
			}
			else
			{
				UseAbilityAtTarget(abilityId, Targeter.GetAttackTarget());
			}
		}
		else if(ability.targetingType == TargetingType.EnemySide)
		{
			// EnemySide ignores any press and casts at the hero's position offset by the team's
			// forward vector.
			worldPosition = transform.position + TeamUtility.TeamForward(Actor.Team);

			UseAbilityAtTarget(abilityId, worldPosition.Value);
		}
		else
		{
			throw new NotImplementedException("Other targeting types not yet supported");
		}
	}

	/// <summary>
	/// The 0.1 adds tolerance, and squared values avoid a square root; with maxRange 5 the limit is
	/// 5.1 squared, or 26.01.
	/// </summary>
	private bool IsWithinRange(Vector3 position)
	{
		float range = Actor.UnitData.maxRange + 0.1f;
		return position.SqrDistance(transform.position) <= range * range;
	}

	/// <summary>
	/// A point is valid only if it lies on the navigation graph: the nearest graph point, walkable
	/// or not, must match it after keeping its height. Weapon casts must also be in range.
	/// </summary>
	private bool IsValidCastableSpace(Vector3 position, bool isWeapon)
	{
		// Check that ability is still in range / valid
		if (isWeapon && !IsWithinRange(position))
		{
			return false;
		}

		// Check that position is on nav mesh and within map boundaries
		var constraint = new NNConstraint();
		constraint.distanceXZ = true;
		constraint.constrainWalkability = false;

		// Unity's Vector3 inequality compares approximately, so tiny floating drift still counts
		// as on the graph.
		if (AstarPath.active.GetNearest(position, constraint).clampedPosition.WithY(position.y) != position)
		{
			return false;
		}

		return true;
	}

	private void UseAbilityAtTarget(string abilityId, IGameUnit target)
	{
		// A null target skips the turn and still goes to UseAbility.
		if (target != null)
		{
			var vec = target.GetPosition().WithY(0f) - transform.position.WithY(0f);
			var quat = Quaternion.LookRotation( vec );

			if(RVOAgent.IsAlive())
			{
				((RVOHeroAgent)RVOAgent).SetForcedRotation(quat, true);
			}
		}

        AbilityController.UseAbility(abilityId, target, Actor);
	}

	private void UseAbilityAtTarget(string abilityId, Vector3 position)
	{
		// The hero turns only when the point is off its own position on XZ, since a zero look
		// vector gives no direction for LookRotation.
		if ((position - transform.position).WithY(0f).sqrMagnitude > 0.00001f)
		{
			var quat = Quaternion.LookRotation(position.WithY(0f) - transform.position.WithY(0f));

			if(RVOAgent.IsAlive())
			{
				((RVOHeroAgent)RVOAgent).SetForcedRotation(quat, true);
			}
		}

        AbilityController.UseAbility(abilityId, position, Actor);
	}

	public void SetAvailableEnergy(int energy)
	{
		EnergyTracker.SetEnergy(energy);
	}

	/// <summary>
	/// Replaces the deck with exactly five card ids taken by index from the battle deck of the
	/// player who holds authority for the given team; _cardByAbilityId is left unchanged.
	/// </summary>
	public void SetAvailableCards(Team team, int card0, int card1, int card2, int card3, int card4)
	{
        List<string> deck = new List<string>()
        {
            GetCardIdForPlayer(team, card0),
			GetCardIdForPlayer(team, card1), 
			GetCardIdForPlayer(team, card2), 
			GetCardIdForPlayer(team, card3), 
			GetCardIdForPlayer(team, card4)
        };

        _cardsByType[(int)CardType.Deck] = deck;
	}
	
	/// <summary>
	/// Each subscription adds a handler to the private OnAbilityUsed event, and disposing it
	/// removes that handler.
	/// </summary>
	public UniRx.IObservable<string> OnUseAbility()
	{
		return Observable.FromEvent<string>(
			e => OnAbilityUsed += e,
			e => OnAbilityUsed -= e
			);
	}

	public void UpdateDeckForSpectator()
	{
		RecordDeckState();
	}

	private event Action<string> OnAbilityUsed;

	/// <summary>
	/// The event fires first for every ability. Deck rotation then happens only for Deck-type
	/// abilities on an authoritative hero with ShuffleDeck on and a mapped card; every other case
	/// just records the deck state when authoritative.
	/// </summary>
	private void OnAbilityActivated(string abilityId)
	{
		OnAbilityUsed.SafeEvaluate(abilityId);

		var abilityType = AbilityDataForId(abilityId).abilityType;

		if(abilityType != AbilityType.Deck || 
		   !Entity.HasAuthority || 
		   !ShuffleDeck ||
		   !_cardByAbilityId.ContainsKey(abilityId))
		{
			if(Entity.HasAuthority)
			{
				RecordDeckState();
			}
			return;
		}

		var deck = _cardsByType[(int)CardType.Deck];

		int originalIndex = deck.IndexOf(_cardByAbilityId.GetValue(abilityId));
		int lastIndex = kDeckCardsInHand;
		var card = deck[originalIndex];

		// lastIndex becomes the first index after the hand, or the last index if the deck is
		// shorter. With [A,B,C,D,E] and B used, slot 1 takes E, index 4 is removed and B is
		// appended: [A,E,C,D,B].
		for(; lastIndex >= deck.Count; lastIndex--);

		deck[originalIndex] = deck[lastIndex];
		deck.RemoveAt(lastIndex);
		deck.Add(card);
		
		if(Entity.HasAuthority)
		{
			RecordDeckState();
		}
	}
	
	/// <summary>
	/// Reports each of the first five deck entries as its index in the player's equipped cards,
	/// together with current energy, so the deck list must hold at least five ids here;
	/// single-player matches report nothing.
	/// </summary>
	private void RecordDeckState()
	{
		if(CurrentMatchParameters.SinglePlayer)
		{
			return;
		}

		var deck = _cardsByType[(int)CardType.Deck];
		var cards = new int[5];
        
        for (int i = 0; i < cards.Length; ++i)
        {
            cards[i] = GetLocalCardIndex(deck[i]);
        }

		BatchManager.RecordDeckStatus(cards, EnergyAvailable);
	}

	/// <summary>
	/// Finds the first equipped card with this id and returns its array position.
	/// </summary>
	private int GetLocalCardIndex(string cardId)
	{
		var card = _battleDeck.EquippedCards.FirstOrDefault(c => c.cardId == cardId);
		return Array.IndexOf(_battleDeck.EquippedCards, card);
	}
	
	/// <summary>
	/// Looks up the deck of the player holding authority for the team, not this hero's own deck.
	/// </summary>
	private string GetCardIdForPlayer(Team team, int i)
	{
		var authorityId = BattleState.AuthorityIdForTeam(team);
		var deck = BattleMatchParticipants.GetBattleDeckForPlayerId(authorityId);
		return deck.EquippedCards[i].cardId;
	}

	/// <summary>
	/// Returns null for a null or empty id and for an id missing from the ability table.
	/// </summary>
	private AbilityData AbilityDataForId(string abilityId)
	{
		if(string.IsNullOrEmpty(abilityId))
		{
			return null;
		}
		
		if(!FortressDataCache.GetTable<AbilityDataTable>().ContainsKey(abilityId))
		{
			return null;
		}
		
		return FortressDataCache.GetTable<AbilityDataTable>().GetValue(abilityId);
	}
	
	/// <summary>
	/// Returns null for a null or empty id and for an id missing from the card table.
	/// </summary>
	private CardData CardDataForId(string cardId)
	{
		if(string.IsNullOrEmpty(cardId))
		{
			return null;
		}
		
		if(!FortressDataCache.GetTable<CardDataTable>().ContainsKey(cardId))
		{
			return null;
		}
		
		return FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
	}

	/// <summary>
	/// Raises OnAbilityUsed without the deck rotation and reporting that OnAbilityActivated
	/// performs.
	/// </summary>
	private void AbilityUsed_Internal(string abilityId)
	{
		OnAbilityUsed.SafeEvaluate(abilityId);
	}

	/// <summary>
	/// Set in Initialize from the participants for this entity's authority id; AbilityIdForCardId
	/// and GetLocalCardIndex read it.
	/// </summary>
	private BattleDeck _battleDeck;

	/// <summary>
	/// The card's level indexes its abilityId array, so the same card can map to a different
	/// ability at another level. A non-weapon id missing from the equipped cards makes First throw.
	/// </summary>
	private string AbilityIdForCardId(string cardId)
	{
		if(_battleDeck.EquippedWeapon.cardId == cardId)
		{
			return CardDataForId(cardId).abilityId[_battleDeck.EquippedWeapon.level];
		}
		else
		{
			var battleCard = _battleDeck.EquippedCards.First(card => card.cardId == cardId);
			return CardDataForId(cardId).abilityId[battleCard.level];
		}
	}
	
	private CompositeDisposable _disposables;
	private IDisposable _cacheDisposable;

	/// <summary>
	/// Calls to this method are omitted unless the DEBUG_LOG symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_LOG")]
	private void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}

	/// <summary>
	/// Runs once after injection, so the handlers stay attached across every spawn and despawn of
	/// this object.
	/// </summary>
	[Inject]
	private void OnInject()
	{
		Entity.OnInitialized += Initialize;
		Entity.OnDespawn += Despawn;
		
		// The cache subscription lives until OnDestroy, not until Despawn.
		_cacheDisposable = UnityObjectManager.Cache(_targetIndicatorPrefab).Subscribe();
	}
	
	private string _deathAudioBlockPath;
	private string _reviveAudioBlockPath;
	private bool _diedDetected;

	/// <summary>
	/// Runs on each spawn. It needs Despawn to have cleared both maps before, because it fills them
	/// with Add.
	/// </summary>
	private void Initialize(object parameters)
	{
		_deathAudioBlockPath = DesignDataManager.GetCachedValue<string>("HeroDeath.AudioBlockPath", "Audio/AudioBlocks/gen/gen_explosionSmall");
		_reviveAudioBlockPath = DesignDataManager.GetCachedValue<string>("HeroRevive.AudioBlockPath", "Audio/AudioBlocks/gen/gen_shock");
		_diedDetected = false;

		if(!IsLocalHero)
		{
			UnitGhostEffects.Disable();
		}

		AbilityIsBlockingCardUse = false;

		ShuffleDeck = true;
		AllowUseDeck = true;
		InputFreeze = false;
		// Must be set before the loops below, since AbilityIdForCardId reads _battleDeck.
		_battleDeck = BattleMatchParticipants.GetBattleDeckForPlayerId(Entity.AuthorityId);

		_disposables = new CompositeDisposable();
		
		var deck = _battleDeck.EquippedCards.Select( bc => bc.cardId ).ToList();

		if(CurrentMatchParameters.ShuffleDecks)
		{
			deck = deck.Shuffle();
		}

		_cardsByType.Add((int)CardType.Deck, deck);

		// The weapon is not in _cardsByType yet, so this loop maps and equips deck cards only; the
		// weapon is mapped just below, and the basic ability is equipped without any card mapping.
		foreach(var cardId in _cardsByType.SelectMany(kvp => kvp.Value))
		{
			string abilityId = AbilityIdForCardId(cardId);
			_cardByAbilityId.Add(abilityId, cardId);
			AbilityController.EquipAbility(abilityId);
		}

		_cardsByType.Add((int)CardType.Weapon, new List<string>{_battleDeck.EquippedWeapon.cardId});

		string weaponCardId = _battleDeck.EquippedWeapon.cardId;
		string weaponAbilityId = CardDataForId(weaponCardId).abilityId[_battleDeck.EquippedWeapon.level];

		_cardByAbilityId.Add(weaponAbilityId, weaponCardId);
		AbilityController.EquipAbility(weaponAbilityId);
		AbilityController.EquipAbility(Actor.UnitData.basicAbilityId);

		// Ability-used events drive deck rotation and deck reporting.
		AbilityController.ObserveAbilityUsed()
			.Subscribe(OnAbilityActivated)
			.AddTo(_disposables);

		// A local hero listens for presses, shows the target indicator, moves and attacks every
		// frame, refreshes targets on the throttled update, despawns when the match ends, and
		// answers the "die" console command.
		if(IsLocalHero)
		{
			TouchInput.ObservePress()
				.Subscribe(OnPress)
				.AddTo(_disposables);
		
			if(_targetIndicatorPrefab != null)
			{
				_instantiatedTargetIndicator = UnityObjectManager.Instantiate(_targetIndicatorPrefab) as GameObject;
			
				if(_instantiatedTargetIndicator != null)
				{
					_targetIndicator = _instantiatedTargetIndicator.GetComponent<ITargetIndicator>();
					_targetIndicator.SetTargeter(Targeter);
					_targetIndicator.SetRange(Actor.UnitData.attackRange);
				}
			}
			UpdateManager.UpdateAsObservable()
				.Subscribe(_ => OnLocalUpdate())
				.AddTo(_disposables);
			ThrottledUpdateManager.UpdateAsObservable(4f)
				.Subscribe(_ => ThrottledUpdate())
				.AddTo(_disposables);

			BattleGameState.ObserveMatchEnded()
				.Subscribe(_ => Despawn())
				.AddTo(_disposables);

			SmartConsole.ObserveCommand("die")
						.Subscribe(Die)
						.AddTo(_disposables);

		}
		else
		{
			// Other heroes only watch for death and revive sounds each frame.
			UpdateManager.UpdateAsObservable()
				.Subscribe(_ => OnEnemyUpdate())
				.AddTo(_disposables);
		}

		// Every CardType gets a list, even an empty one, so later lookups by type find a key.
		foreach(var value in (CardType[])Enum.GetValues(typeof(CardType)))
		{
			if (!_cardsByType.ContainsKey((int)value))
			{
				_cardsByType[(int)value] = new List<string>();
			}
		}
		
		// Single-player matches never report deck state, nor do copies without authority.
		if(CurrentMatchParameters.SinglePlayer || !Entity.HasAuthority)
		{ 
			return;
		}
		
		RecordDeckState();
	}
	
	/// <summary>
	/// Also runs on match end for a local hero, so it must not fail when it runs again; disposing
	/// the composite cancels pending timers as well as update and input subscriptions.
	/// </summary>
	private void Despawn()
	{
		_cardByAbilityId.Clear();
		_cardsByType.Clear();

		if( _disposables != null )
		{
			_disposables.Dispose();
		}

		if( _instantiatedTargetIndicator != null && UnityObjectManager != null )
		{
			_targetIndicator = null;
			UnityObjectManager.Destroy(_instantiatedTargetIndicator);
		}
	}
	
	/// <summary>
	/// Releases the prefab cache taken in OnInject.
	/// </summary>
	private void OnDestroy()
	{
		_cacheDisposable.Dispose();
	}
	
	/// <summary>
	/// The indicator follows a move position first, then a move target, then the attack target; a
	/// dead move target stops the hero and clears both the goal and the indicator.
	/// </summary>
	private void UpdateTargeter()
	{
		if(_targetIndicator == null)
			return;

		var moveTarget = Mover.MovePosition; 
		if(moveTarget != null)
		{
			_targetIndicator.SetTarget(moveTarget.Value);
			return;
		}
		
		var gameUnitMoveTarget = Mover.MoveTarget; // MouseClick

		if(gameUnitMoveTarget != null)
		{
			if(!gameUnitMoveTarget.IsDead)
			{
				_targetIndicator.SetTarget(gameUnitMoveTarget);
			}
			else if (gameUnitMoveTarget.IsDead)
			{
				Mover.Stop();
				Mover.ClearMoveGoal();
				_targetIndicator.ClearTarget();
			}
			return;
		}

		var attackTarget = Targeter.GetAttackTarget();

		if(attackTarget != null && !attackTarget.IsDead)
		{
			_targetIndicator.SetTarget(attackTarget);
		}
		else
		{
			_targetIndicator.ClearTarget();
		}
	}
	
	private void OnLocalUpdate()
	{
		checkForStateChangeAudio();
		
		UpdateTargeter();

		// While the mover is moving, the basic attack waits for a later frame.
		if(Mover.TryMove())
		{
			return;
		}

		TryBasicAttack();
	}
	
	private void OnEnemyUpdate()
	{
		checkForStateChangeAudio();
	}
	
	/// <summary>
	/// _diedDetected remembers the last seen state, so each death and each revive plays its sound
	/// once, not every frame.
	/// </summary>
	private void checkForStateChangeAudio()
	{
		if(_diedDetected)
		{
			if(!Actor.IsDead)
			{
				_diedDetected = false;
				AudioManager.PlaySFX(_reviveAudioBlockPath, gameObject, 1f);
			}
		}
		else
		{
			if(Actor.IsDead)
			{
				_diedDetected = true;
				AudioManager.PlaySFX(_deathAudioBlockPath, gameObject, 1f);
			}
		}
	}

	private bool TryBasicAttack()
	{
		var attackTarget = Targeter.GetAttackTarget();

		return Actor.TryBasicAttack(attackTarget, allowBasicAttack: true);
	}

	private void ThrottledUpdate()
	{
		Targeter.UpdateAttackTarget();

        // A chased unit that can no longer be targeted is dropped as the move goal on the next
        // throttled tick.
        if (Mover.MoveTarget.IsAlive() && !((IActor)Mover.MoveTarget).CanBeTargeted)
        {
            Mover.ClearMoveGoal();
        }
	}

	/// <summary>
	/// Handles the "die" console command: only the authoritative copy acts, closing the console and
	/// dealing damage equal to maximum health.
	/// </summary>
	private void Die(string msg)
	{
		if (!Entity.HasAuthority)
		{
			return;
		}

		SmartConsole.Visible = false;

        IAbilityEffectHandler abilityEffectHandler = Actor;

        abilityEffectHandler.ApplyDamage(EntityHealth.MaxHealth, false, false);
	}
}
