/*
 * Runs a networked defensive structure whose attacks come from turret entities spawned at
 * configured points. On each spawn, the peer with authority instantiates the turrets over the
 * network and publishes each turret's id. Every peer handles that message by linking the turret
 * into the structure's health, abilities and animator. The authority also drives per-frame
 * attacking and turret aiming, plus a target refresh once per second; a peer without authority
 * starts those loops if the opponent disconnects. Per-spawn subscriptions live in _disposables,
 * while prefab caching lasts until destruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(EntityHealth))]
[RequireComponent(typeof(EntityTeam))]
[RequireComponent(typeof(AbilityProxyController))]
[RequireComponent(typeof(Targeter))]
[RequireComponent(typeof(StatusConditionController))]
[RequireComponent(typeof(ShapeCollider))]
[RequireComponent(typeof(Circle))]
public class Structure : MonoBehaviour
{
  [SerializeField]
  private ResourceLink _turretPrefab;

  [SerializeField]
  private GameObject _rangeIndicatorPrefab;

  [SerializeField]
  private Transform[] _turretSpawnPoints;

  /// <summary>
  /// Rotation permission pushed to turrets through AllowTurretRotation; it is reset to true on each
  /// spawn.
  /// </summary>
  private bool _allowTurretRotation;
  /// <summary>
  /// True while the deploy timer runs; TryBasicAttack refuses to fire until it is cleared.
  /// </summary>
  private bool _activityBlocked = false;
  /// <summary>
  /// The first child found among hotspot_attack, hotspot_body and hotspot_origin; it is kept
  /// aligned with the first turret's hotspot on each update.
  /// </summary>
  private Transform _hotspot;

  /// <summary>
  /// Recreated on every Initialize and disposed on despawn or match end, which also stops the
  /// update loops.
  /// </summary>
  private CompositeDisposable _disposables;
  private IDisposable _cacheDisposable;

  /// <summary>
  /// Set in tutorial matches for team B structures, where the outgoing damage multiplier is
  /// switched per target; _originDamageMultiplier keeps the value to restore.
  /// </summary>
  private bool _introAdjustmentsExpected = false;
  private float _originDamageMultiplier = 0f;

  [InjectOptional(Id = FromComponent.Identifier)]
  private EntityTeam EntityTeam;

  [Inject(Id = FromComponent.Identifier)]
  private Circle Circle;

  [Inject(Id = FromComponent.Identifier)]
  private IAbilityProxyController AbilityController;

  [InjectOptional(Id = FromComponent.Identifier)]
  private IUnitProxyAnimator UnitAnimator;

  [Inject(Id = FromComponent.Identifier)]
  private IActor Actor;

  [Inject(Id = FromComponent.Identifier)]
  private IEntity Entity;

  [Inject(Id = FromComponent.Identifier)]
  private IEntityHealth EntityHealth;

  [Inject(Id = FromComponent.Identifier)]
  private IShapeCollider ShapeCollider;

  [Inject(Id = FromComponent.Identifier)]
  private IStatusConditionContainer StatusConditionContainer;

  [Inject(Id = FromComponent.Identifier)]
  private ITargeter Targeter;

  [Inject(Id = "SpawnPoints")]
  private Transform SpawnPoints;


  [Inject]
  private CurrentMatchParameters CurrentMatchParameters;

  [Inject]
  private IBattleGameState BattleGameState;

  [Inject]
  private IBattleState BattleState;

  [Inject]
  private IEntityManager EntityManager;

  [Inject]
  private IInstantiator Instantiator;

  [Inject]
  private INetworking Networking;

  [Inject]
  private IResourceManager ResourceManager;

  [Inject]
  private IThrottledUpdateManager ThrottledUpdateManager;

  [Inject]
  private IUnityObjectManager UnityObjectManager;

  [Inject]
  private IUpdateManager UpdateManager;

  [Inject]
  private ITimerManager TimerManager;

  [Inject]
  private INetworkSerializer NetworkSerializer;

  [Inject]
  private IStringLookup StringLookup;

  private readonly List<ITurret> _turrets = new List<ITurret>();

  /// <summary>
  /// Number of upcoming damage events that skip the turret flash; each skipped event decrements it,
  /// and spawning resets it to zero.
  /// </summary>
  public int FlashSkipCount { get; set; }

  /// <summary>
  /// Empty when no turret has been linked yet.
  /// </summary>
  public Nullable<Vector3> TurretHotspotPosition
  {
    get { return _turrets.Count > 0 ? _turrets[0].Hotspot.position : new Nullable<Vector3>(); }
  }

  public Nullable<Quaternion> TurretHotspotRotation
  {
    get { return _turrets.Count > 0 ? _turrets[0].Hotspot.rotation : new Nullable<Quaternion>(); }
  }

  public bool AllowTurretRotation
  {
    get { return _allowTurretRotation; }
    set
    {
      _allowTurretRotation = value;
      // Turrets that are no longer alive are skipped rather than written to.
      _turrets.ForEach(t => { if (t.IsAlive()) { t.AllowRotation = value; } });
    }
  }
  
  [Inject]
  private void OnInject()
  {
    StringLookup.Cache(_turretPrefab.Path);

    Entity.OnInitialized += Initialize;
    Entity.OnDespawn += Despawn;
    
    // Despite its name, this list collects cache observables; merging them into one subscription
    // lets OnDestroy release every cache at once.
    var disposables = new List<IObservable<Unit>>();

    if (_rangeIndicatorPrefab != null)
    {
      disposables.Add(UnityObjectManager.Cache(_rangeIndicatorPrefab));
    }

    // One entry per spawn point: for example, three spawn points list the turret path three times.
    var paths = Enumerable.Repeat(_turretPrefab.Path, _turretSpawnPoints.Length);
    disposables.Add(UnityObjectManager.Cache(paths));

    _cacheDisposable = Observable.Merge(disposables).Subscribe();
  }

  private void Initialize(object parameters)
  {
    _disposables = new CompositeDisposable();

    // Every peer listens, because turrets reach _turrets only through this message.
    Entity.Subscribe(UnitNetworkMessageTypes.SpawnTurret, AddTurret_InternalNetwork);

    ShapeCollider.Static = true;

    FlashSkipCount = 0;
    _allowTurretRotation = true;

    Team team = EntityParametersUtility.GetTeam(parameters);

    // Without authority, the update loops wait for the opponent to disconnect, after which this
    // peer runs the structure itself.
    if (Entity.HasAuthority)
    {
      HostAuthoritativeInit();
    }
    else
    {
      BattleGameState.ObserveOpponentDisconnected().Subscribe(_ => HostAuthoritativeInit()).AddTo(_disposables);
    }

    Actor.GetHealthChangedObservable().Subscribe(ActorHealthChanged).AddTo(_disposables);
    EntityHealth.GetHealthChangedObservable().Subscribe(EntityHealthChanged).AddTo(_disposables);

    // Only opponent structures show the range ring. Its radius adds the body radius to the attack
    // range: for example, range 5 plus radius 1.5 gives 6.5.
    if (_rangeIndicatorPrefab != null && team == BattleGameState.OpponentTeam)
    {
      GameObject rangeIndicator = UnityObjectManager.Instantiate(_rangeIndicatorPrefab, transform.position, transform.rotation);
      rangeIndicator.transform.SetParent(transform);

      ICircleMeshGenerator circleMesh = rangeIndicator.GetComponent<ICircleMeshGenerator>();
      circleMesh.Radius = Actor.UnitData.attackRange + Circle.Radius;
    }

    // Turret spawning, hotspot lookup and deploy handling are done by the authority alone.
    if (!Entity.HasAuthority)
    {
      return;
    }
    
    var observables = _turretSpawnPoints.Select(tsp => SpawnTurret(team, tsp.position, tsp.rotation));
    Observable.Merge(observables).Subscribe(AddTurret).AddTo(_disposables);

    _hotspot = transform.Find("hotspot_attack");

    if (_hotspot.IsNotAlive())
    {
      _hotspot = transform.Find("hotspot_body");
    }

    if (_hotspot.IsNotAlive())
    {
      _hotspot = transform.Find("hotspot_origin");
    }

    // A nonzero deploy time blocks attacks and delays the actor's decay until the timer fires; a
    // zero deploy time allows both at once.
    var deployTime = EntityParametersUtility.GetDeployTime(parameters);
    
    if (deployTime != 0f)
    {
      _activityBlocked = true;
      TimerManager.ObserveAfter(deployTime).Subscribe(_ =>
      {
        _activityBlocked = false;
        Actor.TryStartDecay();
      }).AddTo(_disposables);
    }
    else
    {
      _activityBlocked = false;
      Actor.TryStartDecay();
    }
  }

  /// <summary>
  /// Ending the match disposes _disposables, which stops these loops along with every other
  /// per-spawn subscription.
  /// </summary>
  private void HostAuthoritativeInit()
  {
    UpdateManager.UpdateAsObservable().Subscribe(_ => OnUpdate()).AddTo(_disposables);
    ThrottledUpdateManager.UpdateAsObservable(1f).Subscribe(_ => ThrottledUpdate()).AddTo(_disposables);
    BattleGameState.ObserveMatchEnded().Subscribe(_ => DespawnDisposables()).AddTo(_disposables);
  }

  private void DespawnDisposables()
  {
    if (_disposables != null)
    {
      _disposables.Dispose();
    }
  }

  /// <summary>
  /// Turrets are destroyed and unlinked from abilities and animation before the subscriptions are
  /// disposed.
  /// </summary>
  private void Despawn()
  {
    DespawnTurrets();

    AbilityController.Clear();

    if (UnitAnimator.IsAlive())
    {
      UnitAnimator.Clear();
    }
    
    DespawnDisposables();
  }

  /// <summary>
  /// Only the prefab cache is released here; per-spawn state is handled by Despawn.
  /// </summary>
  private void OnDestroy()
  {
    if (_cacheDisposable != null)
    {
      _cacheDisposable.Dispose();
    }
  }

  /// <summary>
  /// A spawned turret is not added directly; its id is published so that every peer links it
  /// through the same message handler.
  /// </summary>
  private void AddTurret(IEntity turret)
  {
    StructureNetworkData data = new StructureNetworkData()
    {
      UnitId = turret.Identifier._Data
    };

    Entity.Publish(UnitNetworkMessageTypes.SpawnTurret, data.ToBytes(NetworkSerializer));
  }
  
  private void AddTurret_InternalNetwork(byte[] data)
  {
    StructureNetworkData networkData = (StructureNetworkData)new StructureNetworkData().FromBytes(NetworkSerializer, data);
    AddTurret_Internal(new UniqueIdentifier(networkData.UnitId));
  }

  /// <summary>
  /// Skips turrets whose entity cannot be found. A found turret's health becomes a child of the
  /// structure's health. The turret is equipped with the structure's basic ability and override
  /// abilities without duplicates: for example, overrides mapping to x and x, with base y, equip x
  /// and y. Its ability controller is then added to the structure's, and so is its animator when
  /// both animators exist.
  /// </summary>
  private void AddTurret_Internal(UniqueIdentifier id)
  {
    Entity entity = EntityManager.FindEntity(id);

    if (entity.IsNull() || _turrets.IsNull())
    {
      return;
    }

    _turrets.Add(entity.GetComponent<ITurret>());

    IAbilityController abilityController = entity.GetComponent<IAbilityController>();
    EntityHealthChild turretHealthCild = (EntityHealthChild)entity.GetComponent<EntityHealthChild>();
    turretHealthCild.Parent = EntityHealth;

    Actor.UnitData.basicAbilityOverrides
      .Select(kvp => kvp.Value)
      .Concat(new string[] { Actor.UnitData.basicAbilityId })
      .Distinct()
      .ForEach(abilityController.EquipAbility);

    AbilityController.Add(abilityController);

    if (UnitAnimator.IsAlive())
    {
      IUnitAnimator turretAnimator = entity.GetComponent<IUnitAnimator>();

      if (turretAnimator.IsAlive())
      {
        UnitAnimator.Add(turretAnimator);
      }
    }

    // In tutorial matches, team B structures store their current multiplier so TryBasicAttack can
    // lower damage against heroes and restore it for other targets.
    if (CurrentMatchParameters.IsTutorial && EntityTeam.Team == Team.TeamB)
    {
      _originDamageMultiplier = AbilityController.OutgoingDamageMultiplier;
      _introAdjustmentsExpected = true;
    }
  }

  private void DespawnTurrets()
  {
    // Each turret is cast to a component to reach its entity; turrets that are not components are
    // skipped.
    _turrets.Select(t => t as Component).ForEach(t => 
    {
      if (t != null)
      {
        EntityManager.Destroy(t.GetComponent<IEntity>());
      }
    });

    _turrets.Clear();
  }

  private void ActorHealthChanged(GameUnitHealthChangedMessage message)
  {
    if (message.IsNull())
    {
      return;
    }

    // Healing and zero changes do not flash the turrets; only damage does.
    if (message.AttemptedChange >= 0f)
    {
      return;
    }

    if (_turrets.IsNull())
    {
      return;
    }

    // Example: with FlashSkipCount at 2, the first two hits pass without a flash and the third
    // flashes every turret.
    if (FlashSkipCount > 0)
    {
      FlashSkipCount--;
    }
    else
    {
      _turrets.ForEach(t => t.Flash());
    }
  }

  private void EntityHealthChanged(EntityHealthChangeMessage message)
  {
    // On death, the turrets are destroyed before the structure's own entity.
    if (message.EntityHealth.IsDead)
    {
      DespawnTurrets();
      EntityManager.Destroy(Entity);
    }
  }

  private void OnUpdate()
  {
    IGameUnit attackTarget = Targeter.GetAttackTarget();

    if (attackTarget != null)
    {
      TryBasicAttack();
    }
    
    // Every turret receives the current target each frame, null included.
    _turrets.ForEach(t => t.SetRotationTarget(attackTarget));

    // Keeps the structure's hotspot at the pose of the first turret's hotspot.
    if (_hotspot.IsAlive() && _turrets.Count > 0)
    {
      Transform turretHotspot = _turrets[0].Hotspot;

      if (turretHotspot.IsAlive())
      {
        _hotspot.position = turretHotspot.position;
        _hotspot.rotation = turretHotspot.rotation;
      }
    }
  }

  private bool TryBasicAttack()
  {
    if (_activityBlocked)
    {
      return false;
    }

    IGameUnit target = Targeter.GetAttackTarget();
    
    // The tutorial adjustment is chosen per attack: 0.7 against heroes, and the stored multiplier
    // against any other target.
    if (_introAdjustmentsExpected)
    {
      if (target.UnitType == UnitType.Hero)
      {
        AbilityController.OutgoingDamageMultiplier = 0.7f;
      }
      else
      {
        AbilityController.OutgoingDamageMultiplier = _originDamageMultiplier;
      }
    }

    if (_hotspot.IsAlive() && _turrets.Count > 0)
    {
      // The facing check uses the first turret's own transform, not its Hotspot property.
      Transform turretHotspot = (_turrets[0] as MonoBehaviour).transform;

      if (!turretHotspot.IsAlive())
      {
        return Actor.TryBasicAttack(target);
      }

      // The horizontal direction to the target gives the yaw the turret needs, and dot holds the
      // absolute difference from its current yaw in degrees. For example, a needed yaw of 30 and a
      // current yaw of 15 give 15, which is under 20, so the turret fires.
      Vector3 lookDirection = (target.GetPosition() - turretHotspot.position).WithY(0f);
      float turretYAngle = Quaternion.LookRotation(lookDirection).eulerAngles.y;
      float hotspotYAngle = turretHotspot.rotation.eulerAngles.y;
      float dot = Mathf.Abs(Mathf.DeltaAngle(turretYAngle, hotspotYAngle));
      // 4.41 is 2.1 squared, so a target within 2.1 units horizontally is attacked whatever way
      // the turret faces.
      float sqrCloseRange = 4.41f;

      if (dot < 20f || lookDirection.sqrMagnitude <= sqrCloseRange)
      {
        return Actor.TryBasicAttack(target);
      }

      // A turret not yet facing the target skips this frame; the next update tries again.
      return false;
    }
    else
    {
      // With no hotspot or no turrets, the actor attacks without a facing check.
      return Actor.TryBasicAttack(target);
    }
  }

  private void ThrottledUpdate()
  {
    Targeter.UpdateAttackTarget();
  }

  /// <summary>
  /// The turret is instantiated over the network under the authority id for the given team, and it
  /// carries that team in its network data.
  /// </summary>
  private IObservable<Entity> SpawnTurret(Team team, Vector3 position, Quaternion rotation)
  {
    return EntityManager.InstantiateNetwork(_turretPrefab.Path,
      position, rotation,
      true, BattleState.AuthorityIdForTeam(team),
        new ActorNetworkData() { Team = team });
  }
}
