/*
 * Moves a projectile entity toward a target each frame and, when it arrives, fires the
 * projectile's configured ability. Initialize reads spawn values either from a string-keyed
 * dictionary or from EntityParameters carrying ProjectileNetworkData, picks the projectile data
 * row, equips the ability and subscribes one of three movement routines: a ballistic arc, a
 * straight line, or a straight line that keeps going until it leaves the arena. Each movement step
 * can damage or apply a status condition to overlapping enemies, at most once per enemy per
 * flight. OnImpact stops movement, schedules destruction and, on the instance with authority, uses
 * the ability. ProjectileParameters holds spawn values in a JSON-serializable form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

#region Projectile Parameters

/// <summary>
/// Contains parameters for the creation of a projectile
/// </summary>
public class ProjectileParameters
{
	public string AbilityId;
	public UniqueIdentifier CasterId;
	public UniqueIdentifier TargetId;
	/// <summary>
	/// The Vector3 properties are excluded from JSON; their values travel through the JsonVector3
	/// backing fields _thl_internal and _tl_internal instead.
	/// </summary>
	[JsonIgnore]
	public Vector3 TargetHotspotLocation { get { return _thl_internal.Vector; } set { _thl_internal = value; } }
	[JsonIgnore]
	public Vector3 TargetLocation { get { return _tl_internal.Vector; } set { _tl_internal = value; } }
	public Hotspot TargetHotspot;

	/// <summary>
	/// Defaults leave damage unchanged: a multiplier of 1 and an adder of 0.
	/// </summary>
	public float OutgoingDamageMultiplier = 1;
	public float OutgoingDamageAdder;

	/// <summary>
	/// Evaluates to the type name, "ProjectileParameters".
	/// </summary>
	public static string kKey = typeof(ProjectileParameters).Name;

	public JsonVector3 _thl_internal;
	public JsonVector3 _tl_internal;
}
#endregion

/// <summary>
/// Handles moving a game entity along a destination and applying certain effects on impact
/// </summary>
[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(AbilityController))]
[RequireComponent(typeof(EntityTeam))]
public class Projectile : MonoBehaviour
{
	[Inject(Id = "FromComponent")]
	private IEntity Entity;
	[Inject(Id = "FromComponent")]
	private EntityTeam EntityTeam;
	[Inject(Id = "FromComponent")]
	private IAbilityController AbilityController;
	[Inject]
	private IAbilityUtility AbilityUtility;
	[Inject]
	private IEntityManager EntityManager;
	[Inject]
	private IDataTableManager DataTableManager;
	[Inject]
	private IUpdateManager UpdateManager;
	[Inject]
	private ITimerManager TimerManager;
	[Inject]
	private IHotspotLocator HotspotLocator;
	[Inject]
	private IBattleGameState BattleGameState;
	[Inject]
	private INetworkSerializer NetworkSerializer;

	[SerializeField] private string _projectileId;
	/// <summary>
	/// When both flags are set, _arcing wins, because GetUpdateMethod checks it first.
	/// </summary>
	[SerializeField] private bool _arcing;
	[SerializeField] private bool _unstopping;
	/// <summary>
	/// Passed to TimerManager.ObserveAfter in OnImpact before the entity is destroyed.
	/// </summary>
	[SerializeField] private float _delayDestructionAfterImpact = 1f;
	[SerializeField] private ImpactEvent _impactEvent;

	[Inject]
	private void OnInject()
	{
		if (!_onImpactWarned)
		{
			_onImpactWarned = true;
		}
		Entity.OnInitialized += Initialize;
		Entity.OnDespawn += Despawn;
	}
	private static bool _onImpactWarned;
	/// <summary>
	/// Set once the ballistic arc has been solved. Despawn resets it so a reinitialized instance
	/// solves a new arc.
	/// </summary>
	private bool _solved;
	private Vector3 _velocity;
	private float _gravity;
	private Vector3 _startPoint;
	/// <summary>
	/// The simulated ballistic point, kept apart from the transform; only its height and horizontal
	/// progress feed the visible position.
	/// </summary>
	private Vector3 _currentPoint;
	private Vector3 _impactPoint;
	private string _abilityId;
	private string _projectileIdByLevel;
	private Vector3 _targetLocation;
	private Vector3 _stretchedTargetPosition;
	private Vector3 _targetHotspotLocation;
	private Hotspot _targetHotspot;
	private IList<IShape> _shapes;
	/// <summary>
	/// Handlers already hit by motion damage during this flight, so each is affected at most once.
	/// </summary>
	private HashSet<IAbilityEffectHandler> _alreadyAffected;
	/// <summary>
	/// Owns the target-despawn subscription and the destruction timer, so Despawn cancels both.
	/// </summary>
	private CompositeDisposable _disposables;
	/// <summary>
	/// Kept apart from _disposables so OnImpact can stop movement while the destruction timer stays
	/// alive.
	/// </summary>
	private IDisposable _updateDisposable;

	private void Initialize(object parameters)
	{
		_disposables = new CompositeDisposable();

		if (parameters == null)
		{
			Debug.LogError("Projectile parameters are NULL");
			EntityManager.Destroy(Entity);
			return;
		}

		// The dictionary path unboxes each value with a hard cast, so each entry must hold exactly
		// the expected type (a boxed ushort for the ids, Vector3 for locations); otherwise the
		// cast throws InvalidCastException.
		if (!(parameters is EntityParameters))
		{
			var specialParameters = (Dictionary<string, object>)parameters;

			// An empty unitId falls back to the serialized _projectileId; this id selects the
			// ProjectileData row.
			if (string.IsNullOrEmpty((string)specialParameters["unitId"]))
			{
				_projectileIdByLevel = _projectileId;
			}
			else
			{
				_projectileIdByLevel = (string)specialParameters["unitId"];
			}

			// Must come after _projectileIdByLevel is set, because every ProjectileData lookup
			// keys on it.
			ProjectileData projectileData = ProjectileData;
			_alreadyAffected = new HashSet<IAbilityEffectHandler>();
			_abilityId = (string)specialParameters["AbilityId"];
			_targetLocation = (Vector3)specialParameters["TargetLocation"];
			_targetHotspotLocation = (Vector3)specialParameters["TargetHotspotLocation"];
			_targetHotspot = (Hotspot)specialParameters["TargetHotspot"];
			CasterUnit = EntityManager.FindEntity<IGameUnit>((ushort)specialParameters["CasterId"]);

			// A TargetId of 0 means no target unit, and the projectile flies to TargetLocation.
			if ((ushort)specialParameters["TargetId"] != 0)
			{
				// If the unit is not alive, the target location stays at the projectile's own
				// position.
				_targetLocation = transform.position;

				IGameUnit targetUnit = EntityManager.FindEntity<IGameUnit>((ushort)specialParameters["TargetId"]);
				if (targetUnit.IsAlive())
				{
					TargetUnit = targetUnit;
					_targetLocation = targetUnit.GetPosition();
					// Clears TargetUnit when the target despawns, so OnImpact falls back to using
					// the ability on a position.
					targetUnit.GetDespawnObservable().Subscribe(_ => TargetUnit = null).AddTo(_disposables);
				}
			}

			InitializeMotionDamage();

			// Lifts the range limit so distance does not restrict the equipped ability.
			AbilityController.MaxRange = Mathf.Infinity;
			AbilityController.EquipAbility(projectileData.abilityId);

			AbilityController.OutgoingDamageMultiplier = (float)specialParameters["OutgoingDamageMultiplier"];
			AbilityController.OutgoingDamageAdder = (float)specialParameters["OutgoingDamageAdder"];

			// The movement routine is chosen once here and runs every frame until OnImpact or
			// Despawn disposes it.
			_updateDisposable = UpdateManager.UpdateAsObservable().Subscribe(GetUpdateMethod());
		}
		else
		{
			EntityParameters entityParameters = (EntityParameters)parameters;
			ProjectileNetworkData projectileNetworkData = entityParameters.ProjectileNetworkData;

			if (string.IsNullOrEmpty(projectileNetworkData.UnitId))
			{
				_projectileIdByLevel = _projectileId;
			}
			else
			{
				_projectileIdByLevel = projectileNetworkData.UnitId;
			}

			ProjectileData projectileData = ProjectileData;
			_alreadyAffected = new HashSet<IAbilityEffectHandler>();

			// Unlike the dictionary path, the target's position is not copied; TargetLocation
			// comes from the network data below.
			if (projectileNetworkData.TargetId != 0)
			{
				IGameUnit targetUnit = EntityManager.FindEntity<IGameUnit>(projectileNetworkData.TargetId);
				if (targetUnit != null)
				{
					TargetUnit = targetUnit;
					targetUnit.GetDespawnObservable().Subscribe(_ => TargetUnit = null).AddTo(_disposables);
				}
			}

			InitializeMotionDamage();
			_abilityId = projectileNetworkData.AbilityId;
			_targetLocation = projectileNetworkData.TargetLocation;
			_targetHotspotLocation = projectileNetworkData.TargetHotspotLocation;
			_targetHotspot = projectileNetworkData.TargetHotspot;
			CasterUnit = EntityManager.FindEntity<IGameUnit>(projectileNetworkData.CasterId);

			AbilityController.MaxRange = Mathf.Infinity;
			AbilityController.EquipAbility(projectileData.abilityId);

			AbilityController.OutgoingDamageMultiplier = projectileNetworkData.OutgoingDamageMultiplier;

			_updateDisposable = UpdateManager.UpdateAsObservable().Subscribe(GetUpdateMethod());
		}
	}

	/// <summary>
	/// Runs on despawn and from OnDestroy. It stops per-frame movement and all owned subscriptions,
	/// including a pending destruction timer.
	/// </summary>
	private void Despawn()
	{
		_solved = false;

		TargetUnit = null;
		if (_updateDisposable != null)
		{
			_updateDisposable.Dispose();
		}

		if (_disposables != null)
		{
			_disposables.Dispose();
		}
	}

	private void OnDestroy()
	{
		Despawn();
	}

	/// <summary>
	/// Shapes are gathered only when motion damage or a motion status condition is configured;
	/// UpdateMotionDamage returns early on the same condition, so it never reads _shapes when they
	/// were not gathered.
	/// </summary>
	private void InitializeMotionDamage()
	{
		if (ProjectileData.motionDamage.HasValue || !string.IsNullOrEmpty(ProjectileData.motionStatusConditionId))
		{ _shapes = this.GetInterfaceComponents<IShape>(false); }
	}

	private void UpdateMotionDamage()
	{
		if (!ProjectileData.motionDamage.HasValue && string.IsNullOrEmpty(ProjectileData.motionStatusConditionId))
		{ return; }

		// AreaEnemy is the default; AreaLandEnemy is used only when the data asks for it.
		EffectAppliesToLocation appliesToLocation = EffectAppliesToLocation.AreaEnemy;
		if (ProjectileData.motionApplyType == MotionApplyType.AreaLandEnemy)
		{ appliesToLocation = EffectAppliesToLocation.AreaLandEnemy; }

		// The Where filter drops handlers hit earlier in this flight.
		IEnumerable<IAbilityEffectHandler> abilityEffectHandlers = AbilityUtility.GetUnitsToApplyTo(null, TargetUnit, EntityTeam.Team, appliesToLocation, _shapes)
			.Where(abilityEffectHandler => !_alreadyAffected.Contains(abilityEffectHandler));

		foreach (IAbilityEffectHandler abilityEffectHandler in abilityEffectHandlers)
		{
			if (!abilityEffectHandler.IsAlive() || abilityEffectHandler.IsDead)
			{ continue; }

			if (ProjectileData.motionDamage.HasValue)
			{
				float CalculatedDamage = ProjectileData.motionDamage.Value;

				// Example: motionDamage 20 against a unit type with multiplier 1.5 gives 30
				// damage.
				if (ProjectileData.damageMultiplier.ContainsKey((abilityEffectHandler as IGameUnit).UnitType))
				{
					// Apply a damage multiplier if exists for this unit type.
					CalculatedDamage *= ProjectileData.damageMultiplier[(abilityEffectHandler as IGameUnit).UnitType];
				}

				// A reflecting target takes nothing; the damage goes to a living caster instead,
				// bypassing its shield.
				if ((abilityEffectHandler as Actor).IsReflectingAbility)
				{
					// Apply damage to our caster if possible.
					if (CasterUnit.IsAlive() && !CasterUnit.IsDead)
					{ ((IAbilityEffectHandler)CasterUnit).ApplyDamage(CalculatedDamage, bypassShield: true, reflectOverlayOverride: true); }
				}
				else
				{
					// The shield is bypassed only when the target has a StatusConditionContainer
					// with ShieldCount above 0.
					var shieldStatusConditionContainer = (abilityEffectHandler as MonoBehaviour).transform.GetComponent<StatusConditionContainer>();
					abilityEffectHandler.ApplyDamage(CalculatedDamage, bypassShield: shieldStatusConditionContainer != null && shieldStatusConditionContainer.ShieldCount > 0 ? true : false);
				}
			}

			if (!string.IsNullOrEmpty(ProjectileData.motionStatusConditionId))
			{
				string _motionStatusConditionId = ProjectileData.motionStatusConditionId;

				if ((abilityEffectHandler as Actor).IsReflectingAbility)
				{
					// Apply this status condition to our caster if possible.
					if (CasterUnit.IsAlive() && !CasterUnit.IsDead)
					{
						// A reflected condition uses the reflecting target's position as its
						// origin; a normal hit uses the projectile's position.
						StatusConditionParameters statusConditionParams = new StatusConditionParameters(_motionStatusConditionId, (abilityEffectHandler as MonoBehaviour).transform.position);
						CasterUnit.ApplyStatusCondition(statusConditionParams);
					}
				}
				else
				{
					// Apply the status condition to this target.
					StatusConditionParameters statusConditionParams = new StatusConditionParameters(_motionStatusConditionId, transform.position);
					abilityEffectHandler.ApplyStatusCondition(statusConditionParams);
				}
			}
		}

		// Records this frame's hits so later frames skip them.
		_alreadyAffected.UnionWith(abilityEffectHandlers);
	}

	private System.Action GetUpdateMethod()
	{
		if (_arcing)
		{
			return UpdateArcing;
		}
		else if(_unstopping)
		{
			Vector3 startPosition = transform.position;
			Vector3 directionalVector = (TargetPosition - startPosition);
			// With no horizontal distance to the target, the projectile flies along its facing.
			if (directionalVector.MagApprox_XZ() == 0f)
			{
				directionalVector = transform.forward;
			}
			// Pushes the aim point 1000 units past the target along the XZ direction, so the
			// projectile keeps flying until the arena bounds check below stops it.
			_stretchedTargetPosition = TargetPosition + directionalVector * (1000 / directionalVector.MagApprox_XZ());
			// Flattens the aim point to the launch height so the flight stays level. Example: a
			// direction of (3,0,4) whose XZ magnitude comes out as 5 scales by 200, moving the aim
			// point 600 along x and 800 along z past the target.
			_stretchedTargetPosition.y = startPosition.y;
			return UpdateLinearUnstopping;
		}

		return UpdateLinear;
	}

	private void UpdateArcing()
	{
		Vector3 position = transform.position;

		if (!_solved)
		{
			_solved = true;

			_startPoint = position;
			_currentPoint = position;

			Vector3 targetPosition = TargetPosition;
			Vector3 targetVelocity = TargetVelocity;

			// SqrDistance returns the squared distance, so its square root is the real distance;
			// the flight time is half of it. Example: start (0,0,0) and target (6,0,8) give 100,
			// then 10, then a time of 5.
			float dist = Vector3ExtensionMethods.SqrDistance(_startPoint, targetPosition);
			float sqrtDist = Mathf.Sqrt(dist);
			float time = sqrtDist / 2.0f;

			bool success = fts.solve_ballistic_arc_lateral(_startPoint, ProjectileData.speed, targetPosition, targetVelocity, time, out _velocity, out _gravity, out _impactPoint);
			// If no arc can be solved, the projectile impacts at once.
			if (!success)
			{
				OnImpact();
				return;
			}
		}

		// Simple Euler integration: gravity lowers the vertical velocity, then velocity moves the
		// simulated point.
		_velocity.y -= _gravity * Time.deltaTime;
		_currentPoint += _velocity * Time.deltaTime;

		float currentDistance = Vector3ExtensionMethods.WithY(_startPoint, 0).Distance(Vector3ExtensionMethods.WithY(_currentPoint, 0));
		float fullDistance = Vector3ExtensionMethods.WithY(_startPoint, 0).Distance(Vector3ExtensionMethods.WithY(_impactPoint, 0));
		// Horizontal progress toward the solved impact point. Example: impact 10 away and current
		// point 4 away gives a ratio of 0.4.
		float distanceRatio = currentDistance / fullDistance;

		// The horizontal position is interpolated toward the live TargetPosition, so a homing arc
		// bends toward a moving target. The height follows the simulated arc and never drops below
		// 0.
		Vector3 newPosition = Vector3ExtensionMethods.WithY(Vector3.Lerp(_startPoint, TargetPosition, distanceRatio), Mathf.Max(0, _currentPoint.y));

		if (newPosition != position)
		{
			transform.LookAt(newPosition);
		}

		transform.position = newPosition;

		UpdateMotionDamage();

		if (distanceRatio >= 1)
		{
			OnImpact();
		}
	}

	private void UpdateLinear()
	{
		Vector3 position = transform.position;
		Vector3 targetPosition = TargetPosition;
		// MoveTowards returns the target exactly once it is within one step, which makes the
		// equality test below a reliable arrival check.
		Vector3 newPosition = Vector3.MoveTowards(position, targetPosition, ProjectileData.speed * Time.deltaTime);
		if (newPosition != position)
		{
			transform.LookAt(newPosition);
		}

		transform.position = newPosition;

		UpdateMotionDamage();

		if (targetPosition == newPosition)
		{
			OnImpact();
		}
	}

	private void UpdateLinearUnstopping()
	{
		Vector3 position = transform.position;
		Vector3 newPosition = Vector3.MoveTowards(position, _stretchedTargetPosition, ProjectileData.speed * Time.deltaTime);
		if (newPosition != position)
		{
			transform.LookAt(newPosition);
		}

		transform.position = newPosition;

		UpdateMotionDamage();

		//once the projectile has flown outside the game arena, de-spawn the entity.
		if (newPosition.x < -500 || newPosition.x > 500 || newPosition.z < -500 || newPosition.z > 500)
		{
			OnImpact();
		}
	}

	/// <summary>
	/// Disposing the update first stops any further movement frames. Destruction is then scheduled
	/// on every instance, but only the instance with authority uses the ability. The Inspector
	/// event fires on every instance.
	/// </summary>
	private void OnImpact()
	{
		if (_updateDisposable != null)
		{
			_updateDisposable.Dispose();
		}

		TimerManager.ObserveAfter(_delayDestructionAfterImpact).Subscribe(_ => EntityManager.Destroy(Entity, false)).AddTo(_disposables);

		if (Entity.HasAuthority)
		{
			if (AbilityController.CanUseAbility(ProjectileData.abilityId) == AbilityUseType.Success)
			{
				if (TargetUnit != null)
				{
					// A reflecting target turns the ability back onto the caster.
					if ((TargetUnit as Actor).IsReflectingAbility)
					{
						AbilityController.UseAbility(ProjectileData.abilityId, CasterUnit, CasterUnit);
					}
					else
					{
						AbilityController.UseAbility(ProjectileData.abilityId, TargetUnit, CasterUnit);
					}
				}
				else
				{
					AbilityController.UseAbility(ProjectileData.abilityId, TargetPosition, CasterUnit);
				}
			}
		}

		_impactEvent.Invoke();
	}

	/// <summary>
	/// RandomHotspot targeting always uses the fixed location, even for homing projectiles.
	/// Otherwise, a homing projectile asks HotspotLocator each call, so it follows the target as it
	/// moves.
	/// </summary>
	private Vector3 TargetPosition
	{
		get
		{
			if (AbilityData.targetingType == TargetingType.RandomHotspot)
			{
				return _targetLocation;
			}
			else if (ProjectileData.homing)
			{
				return HotspotLocator.GetHotspotLocation(TargetUnit, _targetHotspot, _targetHotspotLocation);
			}
			else
			{
				return _targetLocation;
			}
		}
	}

	/// <summary>
	/// Zero when not homing or when the target has despawned, so the arc solver aims at a still
	/// point.
	/// </summary>
	private Vector3 TargetVelocity
	{
		get
		{
			if (ProjectileData.homing && TargetUnit != null)
			{
				return TargetUnit.GetVelocity();
			}
			else
			{
				return Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Serializable so listeners can be assigned in the Unity Inspector.
	/// </summary>
	[System.Serializable]
	public class ImpactEvent : UnityEvent
	{

	}

	/// <summary>
	/// Looked up again on each access from the cached table, keyed by _projectileIdByLevel.
	/// </summary>
	private ProjectileData ProjectileData { get { return ProjectileDataTable.GetValue(_projectileIdByLevel); } }
	private ProjectileDataTable ProjectileDataTable { get { return DataTableManager.GetCachedTable<ProjectileDataTable>("DataFiles/projectileData.json"); } }
	private AbilityData AbilityData { get { return AbilityDataTable.GetValue(_abilityId); } }
	private AbilityDataTable AbilityDataTable { get { return DataTableManager.GetCachedTable<AbilityDataTable>("DataFiles/abilityData.json"); } }
	private IGameUnit CasterUnit { get; set; }
	private IGameUnit TargetUnit { get; set; }
}
