/*
 * Chooses and tracks the enemy a unit attacks, and answers range and validity queries about other
 * units. The validity checks combine liveness, entity registration, team, a line-of-sight check
 * through enemy gates, targetability and rules for structures. The chosen target is held behind a
 * property that subscribes to the target's health changes, so the target's death triggers a new
 * selection through UpdateAttackTarget. The mover's current move target takes precedence over the
 * stored attack target whenever it is in range. FrontalHindrance samples nearby units in front of
 * the unit to report which side is blocked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Zenject;

[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(EntityHealth))]
[RequireComponent(typeof(EntityTeam))]
public class Targeter : MonoBehaviour, ITargeter, ITransform
{
	#region Special
	const int kLayerMaskForConditionalPass = ~(1 << 9);

	IMover _mover_cached;

	/// <summary>
	/// Any unit that is not a structure and has no IMover gets a Mover added here. Structures may
	/// keep a null mover, which is why range code falls back to a stopping distance of 0.
	/// </summary>
	void Awake()
	{
		_mover_cached = GetComponent<IMover>();

		if (_mover_cached.IsNull () && Actor.UnitType != UnitType.Structure)
		{
			Debug.LogError ("Cached Mover is null for Targeter!");
			gameObject.AddComponent<Mover> ();
			_mover_cached = GetComponent<Mover>();
			if (_mover_cached.IsNull())
			{
				Debug.LogError("STILL NULL!");
			}
		}
	}

	/// <summary>
	/// Ends the health subscription so a destroyed targeter no longer receives the target's
	/// messages.
	/// </summary>
	void OnDestroy()
	{
		if (_attackTargetHealthWatch != null)
		{
			_attackTargetHealthWatch.Dispose();
			_attackTargetHealthWatch = null;
		}
	}
	#endregion

	#region Injects
	[Inject] IQuadCollisionManager QuadCollisionManager;
	[Inject] IBattleState BattleState;
	[Inject] IBattleGameState BattleGameState;
	[Inject] IEntityManager EntityManager;
	[Inject] IAbilityUtility AbilityUtility;
	#endregion

	#region Components
	[Inject(Id = "FromComponent")] IActor Actor;
	[Inject(Id = "FromComponent")] Circle Circle;
	[Inject(Id = "FromComponent")] IEntity Entity;
	[Inject(Id = "FromComponent")] EntityTeam EntityTeam;
	#endregion

	#region ITargeter
	public IGameUnit GameUnit
	{
		get
		{
			return Actor;
		}
	}

	public float AttackRange
	{
		get;
		set;
	}

	public Dictionary<UnitType, float> TargetPriority
	{
		set
		{
			// Only a setter exists; keys are converted to int for lookups in
			// FindClosestAttackTargetWithinRange, and that lookup uses the table, so it needs this
			// value to be set first.
			FastTargetPriority = value.ToDictionary
			(
				kvp => (int)kvp.Key,
				kvp => kvp.Value
			);
		}
	}
	#endregion

	#region Fast ITargeter
	Dictionary<int, float> FastTargetPriority
	{
		get;
		set;
	}
	#endregion

	#region IsValid

	/// <summary>
	/// A structure may not target an enemy gate or core unless its own basic ability spawns units.
	/// </summary>
	public bool IsValidEnemy(IGameUnit unit) // unit must be alive and not on the same team
	{
		if (!unit.IsAlive() || unit.IsDead || EntityManager.FindEntity(unit.UniqueIdentifier).IsNull())
		{
			return false;
		}

		if (unit.Team == EntityTeam.Team)
		{
			return false;
		}

		if (BattleState.IsLookingThroughEnemyGate(EntityTeam.Team, transform.position, unit.GetPosition()))
		{
			return false;
		}

		if (!(unit as Actor).CanBeTargeted)
		{
			return false;
		}

		if(Actor.UnitType == UnitType.Structure && IsGateOrCore(unit) && !IsSpawner(Actor, unit))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Runs the same checks as IsValidEnemy, plus a range test against the actor's MaxRange before
	/// the gate test.
	/// </summary>
	public bool IsValidEnemyWithinRange(IGameUnit unit)
	{
		if (!unit.IsAlive() || unit.IsDead || EntityManager.FindEntity(unit.UniqueIdentifier).IsNull())
		{
			return false;
		}

		if (unit.Team == EntityTeam.Team)
		{
			return false;
		}

		if (!IsWithinRange(unit, Actor.MaxRange))
		{
			return false;
		}
			
		if (BattleState.IsLookingThroughEnemyGate(EntityTeam.Team, transform.position, unit.GetPosition()))
		{
			return false;
		}

		if (!(unit as Actor).CanBeTargeted)
		{
			return false;
		}

		if(Actor.UnitType == UnitType.Structure && IsGateOrCore(unit) && !IsSpawner(Actor, unit))
		{
			return false;
		}

		return true;
	}
	public bool IsValidLocal(IGameUnit unit) // unit must be alive and on the same team
	{
		if (!unit.IsAlive()) return false;
		if (unit.IsDead) return false;
		if (unit.Team != EntityTeam.Team) return false;
		return true;
	}

	public bool IsValidLocalWithSameLayer(IGameUnit unit)
	{
		if (!IsValidLocal(unit))
			return false;
		
		UnitType ac = Actor.UnitData.unitType;
		UnitType o = ((Actor)unit).UnitData.unitType;

		bool a = ac == UnitType.Air;
		bool b = o == UnitType.Air;
		// Air allies match only air units, and ground allies only non-air units, except that a
		// hero always matches.
		return (a == b) || (o == UnitType.Hero);
	}

	/// <summary>
	/// True only for a friendly structure or hero that is not one of its team's two gates or its
	/// core.
	/// </summary>
	public bool IsValidLocalHeroOrSpawnedStructure(IGameUnit unit)
	{
		return
			!(
				unit.IsNull()
				||
				!(
					unit.UnitType == UnitType.Structure
					||
					unit.UnitType == UnitType.Hero
				)
				||
				unit.Team != EntityTeam.Team
				||
				unit == BattleState.GateForTeam(EntityTeam.Team, MapSide.ServerSide.Left)
				||
				unit == BattleState.GateForTeam(EntityTeam.Team, MapSide.ServerSide.Right)
				||
  				unit == BattleState.CoreForTeam(EntityTeam.Team)
			);
	}

	/// <summary>
	/// Counts a unit as an obstacle only if it is alive, registered, not a gate or core, not the
	/// current move or attack target, and on the same air or ground layer.
	/// </summary>
	bool SenseHindranceFor(IGameUnit unit, bool detectHeroesAndStructuresOnly)
	{
		if (!unit.IsAlive() || unit.IsDead || EntityManager.FindEntity(unit.UniqueIdentifier).IsNull())
		{
			return false;
		}

		if (detectHeroesAndStructuresOnly)
		{
			if (unit.UnitType != UnitType.Hero && unit.UnitType != UnitType.Structure)
			{
				return false;
			}
		}

		if (IsGateOrCore(unit))
		{
			return false;
		}

		if (Mover.MoveTarget == unit || AttackTarget == unit)
		{
			return false;
		}

		UnitType ac = Actor.UnitData.unitType;
		UnitType o = ((Actor)unit).UnitData.unitType;

		bool a = ac == UnitType.Air;
		bool b = o == UnitType.Air;
		if (a != b)
		{
			return false;
		}

		return true;
	}

	bool IsGateOrCore(IGameUnit unit)
	{
		BattleState battleState = BattleState as BattleState;
		return
			unit == battleState.CoreA
			||
			unit == battleState.CoreB
			||
			unit == battleState.GateLeftA
			||
			unit == battleState.GateRightA
			||
			unit == battleState.GateLeftB
			||
			unit == battleState.GateRightB;
	}

	/// <summary>
	/// Looks up the ability used against this target type, falling back to the basic ability id,
	/// and reports whether any of its effects has a non-empty spawn list.
	/// </summary>
	bool IsSpawner(IActor actor, IGameUnit target)
	{
		if (actor == null)
		{
			return false;
		}

		string abilityId = actor.UnitData.basicAbilityOverrides.TryGetValue(target.UnitType, null) ?? actor.UnitData.basicAbilityId;
		AbilityData abilityData = AbilityUtility.GetAbilityData(abilityId);
		if (abilityData == null)
		{
			return false;
		}

		List<AbilityEffectData> effects = abilityData.abilityEffects;
		for (int i = 0; i < effects.Count; ++i)
		{
			List<SpawnListData> spawnList = effects[i].spawnList;
			if (spawnList != null && spawnList.Count > 0)
			{
				return true;
			}
		}

		return false;
	}
	#endregion
	/// <summary>
	/// Returns the mover's move target if it is alive and in attack range; otherwise it returns the
	/// stored attack target when that is alive and in range, or null.
	/// </summary>
	public IGameUnit GetAttackTarget()
	{
		if (Mover.IsAlive() && Mover.MoveTarget.IsAlive() && !Mover.MoveTarget.IsDead && IsWithinAttackRange(Mover.MoveTarget))
		{
			return Mover.MoveTarget;
		}

		if (!AttackTarget.IsAlive() || AttackTarget.IsDead || !IsWithinAttackRange(AttackTarget))
		{
			return null;
		}

		return AttackTarget;
	}

	private IGameUnit _attackTarget;
	private IDisposable _attackTargetHealthWatch;

	private IMover Mover
	{
		get
		{
            return _mover_cached;
		}
	}

	private IGameUnit AttackTarget
	{
		get
		{
			return _attackTarget;
		}
		// Swaps the health subscription so only the current target is watched; assigning the same
		// unit again does nothing.
		set
		{
			if (_attackTarget == value)
			{
				return;
			}

			if (_attackTargetHealthWatch != null)
			{
				_attackTargetHealthWatch.Dispose();
				_attackTargetHealthWatch = null;
			}

			_attackTarget = value;

			if (_attackTarget != null)
			{
				_attackTargetHealthWatch = _attackTarget.GetHealthChangedObservable().Subscribe(AttackTargetHealthChanged);
			}
		}
	}

	/// <summary>
	/// On death the target is dropped and a new one is searched for at once.
	/// </summary>
	private void AttackTargetHealthChanged(GameUnitHealthChangedMessage msg)
	{
		if (AttackTarget != null && AttackTarget.IsDead)
		{
			AttackTarget = null;
			UpdateAttackTarget();
		}
	}

	/// <summary>
	/// Clearing the move goal keeps a move target from taking priority over the explicit choice in
	/// GetAttackTarget.
	/// </summary>
	public void SetAttackTarget(IGameUnit attackTarget)
	{
		if (Mover != null && Mover.MoveTarget != null)
		{
			Mover.ClearMoveGoal();
		}

		AttackTarget = attackTarget;
	}
	#region ITargeter
	/// <summary>
	/// While the match is ending nothing changes. If no target is alive and in range, the closest
	/// valid enemy within AttackRange replaces it; otherwise a target that is no longer a valid
	/// enemy is dropped.
	/// </summary>
	public void UpdateAttackTarget()
	{
		if (BattleGameState.MatchWillEnd) return;

		IGameUnit attackTarget = GetAttackTarget();

		if (!attackTarget.IsAlive() || attackTarget.IsDead)
		{
			AttackTarget = FindClosestAttackTargetWithinRange(AttackRange);
			return;
		}

		if (!IsValidEnemy(attackTarget))
		{
			SetAttackTarget(null);
		}
	}

	public bool IsWithinRange(IGameUnit unit, float range)
	{
		if (!unit.IsAlive() || unit.IsDead || EntityManager.FindEntity(unit.UniqueIdentifier).IsNull() || !(unit as Actor).CanBeTargeted)
		{
			return false;
		}

		// Height is ignored; only the horizontal distance counts.
		Vector3 displacement = (unit.GetPosition() - transform.position).WithY(0f);

		float stopping        = Mover != null ? Mover.StoppingDistance : 0f;
		float otherRadius     = unit.ColliderRadius;
		float myRadius        = Actor.ColliderRadius;

		// Example: range 10, own radius 0.5, other radius 2, stopping 0.25 gives 10 + 0.5 + 2 +
		// 0.5 − 2 = 11, compared as 121 against the squared distance.
		float bonusForStructure = (range > 8f && otherRadius > 1.8f) ? 2f : 0f;

		float effectiveRange  = range + myRadius + otherRadius + (stopping * 2f) - bonusForStructure;
		
		return displacement.sqrMagnitude <= effectiveRange * effectiveRange;
	}

	public bool IsWithinAttackRange(IGameUnit unit)
	{
		return IsWithinRange(unit, AttackRange);
	}

	/// <summary>
	/// Looks at candidates within colliderRadius × 3 × sensitivity that lie within 45° of the
	/// facing direction. It returns 2 if units stand on both sides beyond 5°, 0 if none are in the
	/// cone, and otherwise 1 or −1 by the sign of their average angle. Example: units at 10° and
	/// −20° give 2; a single unit at 3° gives 1.
	/// </summary>
	public int FrontalHindrance(Vector3 facingDir, float colliderRadius, float sensitivity, bool detectHeroesAndStructuresOnly)
	{
		Vector2 facingDirXZ = new Vector2(facingDir.x, facingDir.z);

		float sensitivityRadius = colliderRadius * 3f * sensitivity;
		IEnumerable<ShapeCollider> shapes = QuadCollisionManager.OverlapCircle
		(
			transform.position, 
			sensitivityRadius
		);
		IEnumerable<IGameUnit> units = shapes
		.Select(e => e.GetComponent<IGameUnit>())
		.Where(unit => SenseHindranceFor(unit, detectHeroesAndStructuresOnly));

		int counts = 0;

		float avgAngleDeg = 0f;

		bool hasLeftHindrance = false;
		bool hasRightHindrance = false;

		foreach (IGameUnit unit in units)
		{
			Vector3 d = unit.GetPosition() - transform.position;
			// A unit at the same spot has no direction, so it is skipped.
			if ((d.x > -0.0001 && d.x < 0.0001) && (d.z > -0.0001 && d.z < 0.0001))
			{
				continue;
			}
			Vector2 dXZ = new Vector2(d.x, d.z);

			float ang = Vector2.SignedAngle(facingDirXZ, dXZ);

			if (ang <= 45f && ang >= -45f) //head on
			{
				counts += 1;
				avgAngleDeg += ang;

				if (ang >= 5f)
				{
					hasRightHindrance = true;
				}
				else if (ang <= -5f)
				{
					hasLeftHindrance = true;
				}
			}
		}

		if (hasRightHindrance && hasLeftHindrance)
		{
			return 2;
		}

		if (counts <= 0)
		{
			return 0;
		}

		avgAngleDeg /= (float)counts;

		return (avgAngleDeg >= 0f) ? 1 : -1;
	}
	#endregion
	/// <summary>
	/// Negated priorities make the SortedDictionary visit the highest priority first. For example,
	/// hero 3 and minion 1 become keys −3 and −1, so heroes are tried first. The nearest unit by
	/// horizontal distance in that first group wins. Enemies whose type is missing from the
	/// priority table are skipped, and the method returns null if there are no candidates.
	/// </summary>
	public IGameUnit FindClosestAttackTargetWithinRange(float range)
	{
		float realRange = range + Circle.Radius;

		QuadCollisionManager.OverlapCircle(transform.position, realRange, ref _findClosestColliders);

		_findClosestGroups.Clear();

		foreach (ShapeCollider other in _findClosestColliders)
		{
			IGameUnit otherUnit = other.GameUnit;
			if (!IsValidEnemy(otherUnit) || !FastTargetPriority.ContainsKey((int)otherUnit.UnitType))
			{
				continue;
			}

			float priority = -(FastTargetPriority.GetValue((int)otherUnit.UnitType)); // priorities must be sorted from small to big, so need to invert
			List<IGameUnit> arr = null;

			if (_findClosestGroups.TryGetValue(priority, out arr))
			{
				arr.Add(otherUnit);
			}
			else
			{
				_findClosestGroups[priority] = new List<IGameUnit>()
				{
					otherUnit
				};
			}
		}

		foreach (KeyValuePair<float, List<IGameUnit>> kvp in _findClosestGroups)
		{
			List<IGameUnit> arr = kvp.Value;
			if (arr.Count == 1)
			{
				return arr[0];
			}
			IGameUnit closest = null;
			float closestSqrDist = Mathf.Infinity;
			for (int i = 0; i < arr.Count; ++i)
			{
				IGameUnit unit = arr[i];

				float dist = (unit.GetPosition().WithY(transform.position.y) - transform.position).sqrMagnitude;
				if (dist < closestSqrDist)
				{
					closest = unit;
					closestSqrDist = dist;
				}
			}
			if (closest != null)
			{
				return closest;
			}
		}
		return null;
	}
	#region caches
	/// <summary>
	/// Reused between calls to avoid allocation; the group map is cleared at the start of each
	/// search and the collider list is passed by reference to be refilled.
	/// </summary>
	SortedDictionary<float, List<IGameUnit>> _findClosestGroups   = new SortedDictionary<float, List<IGameUnit>>();
	List<ShapeCollider>                      _findClosestColliders = new List<ShapeCollider>();

	#endregion

	/// <summary>
	/// Returns a point at the unit's own height on the line from the target toward this unit, at
	/// myRadius + AttackRange + otherRadius − stopping − bonus. Because stopping is subtracted here
	/// but added twice in IsWithinRange, the point lies inside the range check. Example:
	/// AttackRange 2, radii 0.5 each, stopping 0.25 places it at 2.75, while the check allows 3.5.
	/// </summary>
	public Vector3 AttackPositionForTarget(IGameUnit target)
	{
		float stopping        = Mover != null ? Mover.StoppingDistance : 0f;
		float otherRadius     = target.ColliderRadius;
		float myRadius        = Actor.ColliderRadius;

		float bonusForStructure = (AttackRange > 8f && otherRadius > 1.8f) ? 2f : 0f;

		float effectiveRange  = myRadius + AttackRange + otherRadius - stopping - bonusForStructure;

		Vector3 displacement = transform.position.WithY(0f) - target.GetPosition().WithY(0f);

		return target.GetPosition().WithY(transform.position.y) + displacement.NormApprox_XZ() * effectiveRange;
	}
}
