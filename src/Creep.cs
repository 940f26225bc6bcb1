/*
 * Runs a spawned combat unit. On each entity initialization it varies the unit's speed and scale
 * from its identifier and resets its per-spawn state. On the authoritative peer, or on another
 * peer once the opponent disconnects, it starts a throttled loop. That loop moves the unit toward
 * the next foe gate or the foe core, attacks, picks new targets, and sidesteps when the path ahead
 * is blocked. Initialize creates _disposables; HostAuthoritativeInit adds the loop, the deploy
 * delay, the birth status condition and the match-end stop to it; Despawn disposes all of these.
 * OnThrottledUpdate, CalculateMoveGoal and ReactToHindrance share _target, _slowClock and
 * _ignoreHindrance.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof (Actor))]
[RequireComponent(typeof (Entity))]
[RequireComponent(typeof (EntityHealth))]
[RequireComponent(typeof (Pathfinding.RVO.RVOController))]
[RequireComponent(typeof (UnitAvoidance))]
[RequireComponent(typeof (AbilityController))]
[RequireComponent(typeof (Mover))]
[RequireComponent(typeof (Targeter))]
[RequireComponent(typeof (StatusConditionController))]
[RequireComponent(typeof (ShapeCollider))]
[RequireComponent(typeof (Circle))]
[RequireComponent(typeof (EntityTransformSync))]
public class Creep : MonoBehaviour
{
    [SerializeField]
    private GameObject _spawnEffectPrefab;
    [SerializeField]
    private GameObject _deathEffectPrefab;
    [SerializeField]
    private bool _lookAtTarget = true;

    private static bool _warnedRemoveLookatTarget = false;

    private const int kSlowClockPotentialMax = 8;

    [InjectOptional(Id = "FromComponent")]
    private EntityTeam EntityTeam;
    [Inject(Id = "FromComponent")]
    private IEntityHealth EntityHealth;
    [Inject(Id = "FromComponent")]
    private IActor Actor;
    [Inject(Id = "FromComponent")]
    private IEntity Entity;
    [Inject(Id = "FromComponent")]
    private IMover Mover;
    [Inject(Id = "FromComponent")]
    private ITargeter Targeter;
    [Inject(Id = "FromComponent")]
    private IAbilityController AbilityController;
    [Inject(Id = "FromComponent")]
    private Pathfinding.RVO.RVOController RVOController;
    [Inject(Id = "FromComponent")]
    private IStatusConditionContainer StatusConditionContainer;
    [InjectOptional(Id = "FromComponent")]
    private IRVOAgent agent;
    [Inject]
    private IUpdateManager UpdateManager;
    [Inject]
    private IThrottledUpdateManager ThrottledUpdateManager;
    [Inject]
    private IEntityManager EntityManager;
    [Inject]
    private IUnityObjectManager UnityObjectManager;
    [Inject]
    private IWaveManager WaveManager;
    [Inject]
    private IBattleNavigation BattleNavigation;
    [Inject]
    private IBattleGameState BattleGameState;
    [Inject]
    private IBattleState BattleState;
    [Inject]
    private ITeamUtility TeamUtility;
    [Inject]
    private ITimerManager TimerManager;

    /// <summary>
    /// While true, the throttled loop only advances its counter. It is set during the deploy delay
    /// and after the match ends.
    /// </summary>
    private bool _activityBlocked;
    /// <summary>
    /// Tick counter kept in 0 to 19. It is seeded from the identifier so units spawned together do
    /// their every-fifth-tick work on different ticks.
    /// </summary>
    private int _throttledUpdateCount = 1;
    /// <summary>
    /// Flipped each time _slowClockPotential runs out. ReactToHindrance uses it to choose which way
    /// a blocked unit turns.
    /// </summary>
    private bool _slowClock = false;
    private int _slowClockPotential = 0;
    /// <summary>
    /// True from spawn until half a second after deployment ends; while set, no hindrance reactions
    /// run.
    /// </summary>
    private bool _ignoreHindrance;

    /// <summary>
    /// Enemy currently chased. It is replaced on a fifth tick once it is no longer a valid enemy
    /// within range.
    /// </summary>
    private IGameUnit _target;

    /// <summary>
    /// Recreated in Initialize and disposed and nulled in Despawn, so it holds only the current
    /// spawn's subscriptions.
    /// </summary>
    private CompositeDisposable _disposables;
    /// <summary>
    /// Keeps the two effect prefabs cached for the component's whole lifetime; it is disposed only
    /// in OnDestroy.
    /// </summary>
    private IDisposable _cacheDisposable;

    /// <summary>
    /// Maps seeds 0 to 8 onto a fixed permutation of steps 0 to 8, then multiplies original by
    /// minScale plus that many eighths of the range. For example, seed 1 gives step 5, and with the
    /// range 0.90 to 1.10 the factor is 0.90 + 5 × 0.20 / 8 = 1.025. Any other seed, negatives
    /// included, uses step 4, the midpoint.
    /// </summary>
    private float ScalePseudoRandomly(float original, float minScale, float maxScale, int seed)
    {
        int randomCase = 4;
        switch (seed)
        {
            case 0:
                randomCase = 0;
                break;
            case 1:
                randomCase = 5;
                break;
            case 2:
                randomCase = 3;
                break;
            case 3:
                randomCase = 8;
                break;
            case 4:
                randomCase = 1;
                break;
            case 5:
                randomCase = 6;
                break;
            case 6:
                randomCase = 2;
                break;
            case 7:
                randomCase = 7;
                break;
            case 8:
                randomCase = 4;
                break;
            default:
                randomCase = 4;
                break;
        }
        float scale = minScale + (float)randomCase * (maxScale - minScale) / 8f;
        return original * scale;
    }

    /// <summary>
    /// Uses the same seed-to-step permutation as ScalePseudoRandomly but adds the value instead of
    /// multiplying. With the range -0.175 to 0.175, seed 0 gives -0.175 and seed 3 gives +0.175.
    /// </summary>
    private float ShiftPseudoRandomly(float original, float minShift, float maxShift, int seed)
    {
        int randomCase = 4;
        switch (seed)
        {
            case 0:
                randomCase = 0;
                break;
            case 1:
                randomCase = 5;
                break;
            case 2:
                randomCase = 3;
                break;
            case 3:
                randomCase = 8;
                break;
            case 4:
                randomCase = 1;
                break;
            case 5:
                randomCase = 6;
                break;
            case 6:
                randomCase = 2;
                break;
            case 7:
                randomCase = 7;
                break;
            case 8:
                randomCase = 4;
                break;
            default:
                randomCase = 4;
                break;
        }
        float scale = minShift + (float)randomCase * (maxShift - minShift) / 8f;
        return original + scale;
    }

    [Inject]
    private void OnInject()
    {
        if (!_warnedRemoveLookatTarget)
        {
            _warnedRemoveLookatTarget = true;
        }
        // These handlers are attached once per component, while everything per spawn is reset
        // inside Initialize.
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
        _cacheDisposable = UnityObjectManager.Cache(new[] { _spawnEffectPrefab, _deathEffectPrefab }).Subscribe();
    }

    private void Initialize(object parameters)
    {
        // Structures keep their speed; other units get a speed factor between 0.90 and 1.10.
        if (Actor.UnitType != UnitType.Structure)
        {
            float minSpeedMultiplier = 0.90f;
            float maxSpeedMultiplier = 1.10f;
            // Each multiplier of the identifier gives its own seed. For example, identifier 7
            // gives seed (int)10.5 % 9 = 1 for speed, and seeds 0, 2 and 4 for the x, y and z
            // scale axes.
            float newSpeed = ScalePseudoRandomly(RVOController.maxSpeed, minSpeedMultiplier, maxSpeedMultiplier, (int)(Actor.UniqueIdentifier._Data * 1.5f) % 9);
            RVOController.maxSpeed = newSpeed;
        }
        // Staggers the fifth-tick work across units by identifier.
        _throttledUpdateCount = Actor.UniqueIdentifier._Data % 20;
        _slowClock = false;
        // The countdown restarts full and _slowClock starts false, so every spawn begins on the
        // same clock phase.
        _slowClockPotential = 8;
        _ignoreHindrance = true;
        _activityBlocked = false;
        Mover.AllowMovement = true;
        Mover.Stop();
        float localScaleX = transform.localScale.x;
        float localScaleY = transform.localScale.y;
        float localScaleZ = transform.localScale.z;
        transform.localScale = new Vector3(ScalePseudoRandomly(localScaleX, 0.92f, 1.08f, (int)(Actor.UniqueIdentifier._Data * 1.3f) % 9),
                                           ScalePseudoRandomly(localScaleY, 0.87f, 1.13f, (int)(Actor.UniqueIdentifier._Data * 1.6f) % 9),
                                           ScalePseudoRandomly(localScaleZ, 0.92f, 1.08f, (int)(Actor.UniqueIdentifier._Data * 1.9f) % 9));
        _target = null;
        // A new container is needed because Despawn disposed and nulled the previous one.
        _disposables = new CompositeDisposable();
        if (_spawnEffectPrefab != null)
        {
            UnityObjectManager.Instantiate(_spawnEffectPrefab, transform.position, transform.rotation);
        }
        // Health is watched on every peer before the authority check, so the death effect and
        // destroy step run everywhere.
        EntityHealth.GetHealthChangedObservable()
        .Subscribe(HealthChanged).AddTo(_disposables);

        // Only the host needs to start updating the Creep logic or movement. (The client will interpolate based on the position
        // updates the host sends it.)

        if (Entity.HasAuthority)
        {
            HostAuthoritativeInit(parameters);
        }
        else
        {
            // If the opponent disconnects, this peer runs the host setup itself with the original
            // spawn parameters, so its units keep acting.
            BattleGameState.ObserveOpponentDisconnected().Subscribe(_ => HostAuthoritativeInit(parameters)).AddTo(_disposables);
        }
    }

    private void HostAuthoritativeInit(object parameters)
    {
        float deployTime = EntityParametersUtility.GetDeployTime(parameters);
        // Negative deploy times are used as their magnitude.
        if (deployTime < 0f)
        {
            deployTime = -deployTime;
        }

        // The loop starts at once even during a deploy; _activityBlocked keeps it idle until the
        // deploy timer fires.
        ThrottledUpdateManager.UpdateAsObservable(10f)
        .Subscribe(_ => OnThrottledUpdate()).AddTo(_disposables);

        // Deploy times of 0.001 s or less count as instant, so moving starts right away without
        // blocking.
        if (deployTime > 0.001f)
        {
            _activityBlocked = true;
            Mover.AllowMovement = false;

            // Longer deploys are shifted by up to 0.175 s either way, depending on the identifier,
            // so a group finishes deploying at staggered times. For example, 1 s with seed 3
            // becomes 1.175 s; the shifted time stays positive because the unshifted time exceeds
            // 0.35 s.
            if (deployTime > 0.35f)
            {
                deployTime = ShiftPseudoRandomly(deployTime, -0.175f, 0.175f, Actor.UniqueIdentifier._Data % 9);
            }

            TimerManager.ObserveAfter(deployTime).Subscribe(_ =>
            {
                _activityBlocked = false;
                Mover.AllowMovement = true;
                Mover.SetMoveGoal(CalculateMoveGoal());
                Actor.TryStartDecay();
            }).AddTo(_disposables);
        }
        else
        {
            Mover.SetMoveGoal(CalculateMoveGoal());
            Actor.TryStartDecay();
        }

        // The birth status condition and hindrance reactions start half a second after the
        // possibly shifted deploy time.
        var spawnEffectDuration = 0.5f;
        TimerManager.ObserveAfter(deployTime + spawnEffectDuration).Subscribe(_ =>
        {
            var birthStatusConditionId = Actor.UnitData.birthStatusConditionId;
            if (!String.IsNullOrEmpty(birthStatusConditionId))
            {
                Actor.ApplyStatusCondition(new StatusConditionParameters(birthStatusConditionId, transform.position));
            }
            _ignoreHindrance = false;
        }).AddTo(_disposables);

        BattleGameState.ObserveMatchEnded().Subscribe(_ =>
        {
            // On match end the unit is frozen in place, and Despawn then disposes every
            // subscription, this loop included.
            _activityBlocked = true;
            Mover.AllowMovement = false;
            Actor.SetVelocity(Vector3.zero);
            Despawn();
        }).AddTo(_disposables);
    }

    private void Despawn()
    {
        // Nulling the field makes later calls, such as OnDestroy after OnDespawn, do nothing.
        if (_disposables != null)
        {
            _disposables.Dispose();
            _disposables = null;
        }
    }

    private void OnDestroy()
    {
        Despawn();
        _cacheDisposable.Dispose();
    }

    private void OnThrottledUpdate()
    {
        // The counter advances even while activity is blocked, keeping the fifth-tick schedule
        // steady.
        _throttledUpdateCount = (_throttledUpdateCount + 1) % 20;

        if (_activityBlocked)
        {
            return;
        }
        
        // When TryMove reports false, and always for structures, the unit attacks whatever target
        // Targeter picks.
        if (!Mover.TryMove() || Actor.UnitType == UnitType.Structure)
        {
            Actor.TryBasicAttack(Targeter.GetAttackTarget(), _lookAtTarget, false);
        }

        // Once the chased target is within attack range, the unit halts and drops its goal so it
        // fights in place.
        if (Targeter.IsWithinAttackRange(_target))
        {
            Mover.Stop();
            Mover.ClearMoveGoal();
        }

        // Because the counter runs 0 to 19, this block runs on ticks 0, 5, 10 and 15 of every
        // twenty.
        if (_throttledUpdateCount % 5 == 0)
        {
            // The countdown goes from 8 down to 0 over nine passes of this block, then resets and
            // flips _slowClock. The flag therefore changes every ninth pass, which is every 45
            // ticks.
            if (_slowClockPotential <= 0)
            {
                _slowClockPotential = 8;
                _slowClock = !_slowClock;
            }
            else
            {
                _slowClockPotential -= 1;
            }

            // The target is kept while it stays a valid enemy within range; otherwise the closest
            // target within the actor's maximum range is chosen.
            if (!Targeter.IsValidEnemyWithinRange(_target))
            {
                _target = Targeter.FindClosestAttackTargetWithinRange(Actor.MaxRange);
            }

            if (Actor.UnitType != UnitType.Structure)
            {
                // While chasing an enemy that is still out of attack range, the unit reacts to any
                // blocker with reactWild. Without a target it heads for its lane goal and reacts
                // only to heroes and structures.
                if (Targeter.IsValidEnemyWithinRange(_target))
                {
                    Mover.SetMoveGoal(_target);
                    if (!Targeter.IsWithinAttackRange(_target) && !_ignoreHindrance)
                    {
                        ReactToHindrance(1f, true, false);
                    }
                }
                else
                {
                    Mover.SetMoveGoal(CalculateMoveGoal());
                    if (!_ignoreHindrance)
                    {
                        ReactToHindrance(1f, false, true);
                    }
                }
            }
            // Refreshes Targeter's own attack choice, which TryBasicAttack reads on later ticks.
            Targeter.UpdateAttackTarget();
        }
    }

    /// <summary>
    /// Returns null for structures. Otherwise it returns the position of the foe gate on the unit's
    /// current map side while that gate still stands ahead of the unit; past that point it returns
    /// the foe core, or the unit's own position when there is no core.
    /// </summary>
    private Vector3? CalculateMoveGoal()
    {
        if (Actor.UnitType == UnitType.Structure)
        {
            return null;
        }

        var serverSide = BattleState.SideForPosition(transform.position);
        var foeTeam = TeamUtility.GetOtherTeam(Team);
        var foeGate = BattleState.GateForTeam(foeTeam, serverSide);
        var relativeZPosition = transform.position.z - foeGate.GetPosition().z;
        var teamForward = TeamUtility.TeamForward(Team);
        // A gate counts as ahead when the unit's z offset from it has the opposite sign to the
        // team's forward z. For example, with forward z = +1, the unit at z 5 and the gate at z
        // 20, the offset is -15, so the gate is the goal.
        if (foeGate.IsAlive() && foeGate.GetCurrentNormalizedHealth() > 0f && Mathf.Sign(relativeZPosition) != Mathf.Sign(teamForward.z))
        {
            return foeGate.GetPosition();
        }

        var foeCore = BattleState.CoreForTeam(foeTeam);
        if (foeCore != null)
        {
            return foeCore.GetPosition();
        }

        return transform.position;
    }

    private void ReactToHindrance(float sensitivity, bool reactWild, bool detectHeroesAndStructuresOnly)
    {
        var moveDirection = Vector3.zero;

        // A live target too far away cancels the reaction. Otherwise the direction comes from the
        // live target, then the live move target, then a stored move position. With none of these
        // there is nothing to react to.
        if (_target.IsAlive())
        {
            moveDirection = _target.GetPosition().WithY(0f) - transform.position.WithY(0f);
            // For example, a target with an initial radius of 1 and an attack range of 3 gives a
            // radius of 10; a target 12 away (144 ≥ 100) triggers no reaction.
            var discomfortRange = _target.RVOControllerRadius_Initial + Targeter.AttackRange + 6f;
            if (moveDirection.sqrMagnitude >= discomfortRange * discomfortRange)
            {
                return;
            }
        }
        else if (Mover.MoveTarget.IsAlive())
        {
            moveDirection = Mover.MoveTarget.GetPosition().WithY(0f) - transform.position.WithY(0f);
        }
        else if (Mover.MovePosition.HasValue)
        {
            moveDirection = Mover.MovePosition.Value.WithY(0f) - transform.position.WithY(0f);
        }
        else
        {
            return;
        }

        moveDirection = moveDirection.NormApprox_XZ();

        // A result of 0 means the way ahead is clear. The values 2, 1 and -1 each choose a
        // different sidestep.
        var hindrance = Targeter.FrontalHindrance(moveDirection, Actor.RVOControllerRadius, sensitivity, detectHeroesAndStructuresOnly);
        if (hindrance != 0)
        {
            // Reacting wildly halves the collider and avoidance radii so the unit can squeeze
            // through. They are restored once the way ahead is clear.
            if (reactWild)
            {
                Actor.ColliderRadius = Actor.ColliderRadius_Initial * 0.5f;
                Actor.RVOControllerRadius = Actor.RVOControllerRadius_Initial * 0.5f;
            }
            if (hindrance == 2)
            {
                // Identifier parity compared with _slowClock chooses the side, so about half the
                // units turn each way, and they swap sides whenever the clock flips. The move
                // direction is turned 60 degrees in the XZ plane (0.5 and 0.866 are the cosine and
                // sine of 60°). The goal is set a random multiple of the initial avoidance radius
                // away.
                if (Entity.Identifier._Data % 2 == (_slowClock ? 1 : 0))
                {
                    var hindranceSpeed = reactWild
                                         ? UnityEngine.Random.Range(Actor.RVOControllerRadius_Initial * 6f, Actor.RVOControllerRadius_Initial * 10f)
                                         : UnityEngine.Random.Range(Actor.RVOControllerRadius_Initial * 3f, Actor.RVOControllerRadius_Initial * 5f);
                    Mover.SetMoveGoal(transform.position + new Vector3(0.5f * moveDirection.x - 0.866f * moveDirection.z, transform.position.y, 0.866f * moveDirection.x + 0.5f * moveDirection.z) * hindranceSpeed);
                }
                else
                {
                    var hindranceSpeed = reactWild
                                         ? UnityEngine.Random.Range(Actor.RVOControllerRadius_Initial * 6f, Actor.RVOControllerRadius_Initial * 10f)
                                         : UnityEngine.Random.Range(Actor.RVOControllerRadius_Initial * 3f, Actor.RVOControllerRadius_Initial * 5f);
                    Mover.SetMoveGoal(transform.position + new Vector3(0.5f * moveDirection.x + 0.866f * moveDirection.z, transform.position.y, -0.866f * moveDirection.x + 0.5f * moveDirection.z) * hindranceSpeed);
                }
            }
            else if (hindrance == -1)
            {
                // For -1 and 1, the direction is turned 45 degrees (0.707 is the cosine and sine
                // of 45°), each value toward the opposite side.
                var hindranceSpeed = reactWild
                                     ? UnityEngine.Random.Range(Actor.RVOControllerRadius_Initial * 2f, Actor.RVOControllerRadius_Initial * 8f)
                                     : UnityEngine.Random.Range(Actor.RVOControllerRadius_Initial * 3f, Actor.RVOControllerRadius_Initial * 5f);
                Mover.SetMoveGoal(transform.position + new Vector3(0.707f * moveDirection.x - 0.707f * moveDirection.z, transform.position.y, 0.707f * moveDirection.x + 0.707f * moveDirection.z) * hindranceSpeed);
            }
            else if (hindrance == 1)
            {
                var hindranceSpeed = reactWild
                                     ? UnityEngine.Random.Range(Actor.RVOControllerRadius_Initial * 2f, Actor.RVOControllerRadius_Initial * 8f)
                                     : UnityEngine.Random.Range(Actor.RVOControllerRadius_Initial * 3f, Actor.RVOControllerRadius_Initial * 5f);
                Mover.SetMoveGoal(transform.position + new Vector3(0.707f * moveDirection.x + 0.707f * moveDirection.z, transform.position.y, -0.707f * moveDirection.x + 0.707f * moveDirection.z) * hindranceSpeed);
            }
        }
        else
        {
            // A clear path restores the initial radii, undoing any earlier halving.
            Actor.ColliderRadius = Actor.ColliderRadius_Initial;
            Actor.RVOControllerRadius = Actor.RVOControllerRadius_Initial;
        }
    }

    private void HealthChanged(EntityHealthChangeMessage message)
    {
        // On death, the effect is spawned at the unit's current pose before the entity is
        // destroyed.
        if (message.EntityHealth.IsDead)
        {
            if (_deathEffectPrefab != null)
            {
                UnityObjectManager.Instantiate(_deathEffectPrefab, transform.position, transform.rotation);
            }

            EntityManager.Destroy(Entity, false);
        }
    }

    /// <summary>
    /// Reads Team.None when the optional EntityTeam component is absent.
    /// </summary>
    private Team Team
    { get { return EntityTeam == null ? Team.None : EntityTeam.Team; } }
}
