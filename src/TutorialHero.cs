/*
 * Runs a scripted opposing hero for the tutorial from a per-frame update. Each frame raises,
 * decays and clamps three drive scores within [0, 1]. It then runs the action of the strongest
 * drive, which picks a target or a move goal, and after that runs the current state's handler,
 * which moves, attacks or uses a card. Push aims at a local-team gate or the core, Harry aims at
 * the local team's hero, and Retreat heads toward the opponent core. The update and match-end
 * subscriptions live in one disposable set, which is released on despawn or destroy.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using UniRx;
using Zenject;

/// <summary>
/// Super simple hero, doesn't use regular MOBA AI code because you don't need it for the tutorial.
/// Still a pretty complex set of behaviors, to make the tutorial hero seem smart
/// even though it's not doing anything complicated.
/// </summary>
public class TutorialHero : MonoBehaviour
{
    private enum Drive
    {
        Push,
        Harry,
        Retreat
    }

    private enum State
    {
        Start,
        Move,
        Attack,
        Idle,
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

    /// <summary>
    /// These are the bounds, in seconds, for the random delay before the next card may be used.
    /// </summary>
    private const float kMinNextAttack = 7.0f;
    private const float kMaxNextAttack = 14.0f;

    /// <summary>
    /// Melee AI uses this distance in Drive_Push, reduced by 0.5 and squared through
    /// SqrMinimumAggroRange.
    /// </summary>
    private float _minimumAggroRange = 7;
    private bool _aiIsMelee = false;
    /// <summary>
    /// While the opposed hero is behind the gate line for this actor's team, OnUpdate returns
    /// early. Once it is not, this flag clears for good.
    /// </summary>
    private bool _delayAttack = true;

    private Dictionary<State, Action> _stateMethods = new Dictionary<State, Action>();
    private Dictionary<Drive, Action> _driveMethods = new Dictionary<Drive, Action>();
    private Dictionary<Drive, float> _drives;
    private CompositeDisposable _disposables = new CompositeDisposable();
    private IGameUnit _currentTarget;
    private float _nextAttackTime = 0;
    private State _state = State.Start;

    [Inject]
    private IInstanceProvider InstanceProvider;

    [Inject]
    private IMatchTimer MatchTimer;

    [Inject]
    private IFortressDataCache FortressDataCache;

    [Inject]
    private void OnInject(IUpdateManager updateManager)
    {
        updateManager.UpdateAsObservable().Subscribe(_ => OnUpdate()).AddTo(_disposables);

        BattleGameState.ObserveMatchEnded()
        .Subscribe(_ => Despawn())
        .AddTo(_disposables);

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
            { Drive.Retreat, Drive_Retreat },
        };

        // Every drive starts at 0, so every key exists before OnUpdate indexes it.
        _drives = Enum.GetValues(typeof(Drive)).Cast<Drive>().ToDictionary(d => d, _ => 0f);

        // An attack range under 4 counts as melee, which changes when Drive_Push switches to the
        // enemy hero.
        _aiIsMelee = Actor.UnitData.attackRange < 4;

        // _state already starts as Start, so SetState returns early here; the first update still
        // runs State_Start.
        SetState(State.Start);
    }

    void OnUpdate()
    {
        if (_delayAttack)
        {
            if (BattleState.IsBehindEnemyGateLine(Actor.Team, EnemyActor.GetPosition()))
            {
                return;
            }
            _delayAttack = false;
        }

        var enemyHeroPos = EnemyHero.GetPosition();
        var dist = enemyHeroPos.SqrXZDistance(transform.position);
        // Raises one drive by 0.1 per second, clamped to 1; at 60 frames per second each call adds
        // about 0.0017.
        Action<Drive> driveFrame = drive => _drives[drive] = Mathf.Clamp01(_drives[drive] + Time.deltaTime * 0.1f);

        // True when either opponent-team gate is missing or dead; in that case Push is halved and
        // Harry grows below.
        var takingNoDamage = AnyGateDestroyed();

        if (!takingNoDamage && CurrentTarget.IsAlive() && CurrentTarget.UnitType == UnitType.Structure)
        {
            // Pushing continues against a structure while the opposed hero is dead or on the other
            // side of x = 0 from it.
            if (EnemyActor.IsDead || Mathf.Sign(EnemyHero.GetPosition().x) != Mathf.Sign(CurrentTarget.GetPosition().x))
            {
                driveFrame(Drive.Push);
            }
        }

        // Inside this hero's attack range Harry grows, and inside the opposed hero's own attack
        // range it jumps straight to 1.
        if (EnemyHero.IsAlive() && !EnemyActor.IsDead && dist <= SqrAttackRange)
        {
            driveFrame(Drive.Harry);
            if (dist <= SqrEnemyHeroRange)
            {
                _drives[Drive.Harry] = 1.0f;
            }
        }
        else
        {
            driveFrame(Drive.Push);
        }

        if (takingNoDamage)
        {
            driveFrame(Drive.Harry);
            _drives[Drive.Push] *= 0.5f;
        }
        else if (Actor.GetCurrentNormalizedHealth() == 0.0f)
        {
            // At zero health only Retreat remains, at full strength.
            _drives[Drive.Retreat] = 1.0f;
            foreach (var driveInactive in Drives.Where(d => d != Drive.Retreat))
            {
                _drives[driveInactive] = 0f;
            }
        }
        else if (Actor.GetCurrentNormalizedHealth() < 0.6f)
        {
            // Below 60% health Retreat grows, Harry is zeroed, and Push falls by 0.5 per second.
            driveFrame(Drive.Retreat);
            _drives[Drive.Harry] = 0f;
            foreach (var driveInactive in Drives.Where(d => d != Drive.Retreat))
            {
                var newValue = Mathf.Clamp01(_drives[driveInactive] - 0.5f * Time.deltaTime);
                _drives[driveInactive] = newValue;
            }
        }
        else if (Actor.GetCurrentNormalizedHealth() > 0.85f)
        {
            // Above 85% health Retreat is cleared; between 60% and 85% the drives are left to the
            // common decay below.
            _drives[Drive.Retreat] = 0f;
        }

        if (EnemyActor.GetCurrentNormalizedHealth() == 0.0f)
        {
            _drives[Drive.Harry] = 0f;
        }

        _debugPush = _drives[Drive.Push];
        _debugHarry = _drives[Drive.Harry];
        _debugRetreat = _drives[Drive.Retreat];

        // Every drive decays by 0.05 per second, so a drive fed at 0.1 per second still gains a
        // net 0.05 per second.
        foreach (var drive in Drives)
        {
            var driveNew = Mathf.Clamp01(_drives[drive] - Time.deltaTime * 0.05f);
            _drives[drive] = driveNew;
        }

        // The strongest drive decides this frame's target logic before the state handler acts on
        // that target.
        var highestDrive = _drives.ByMax(k => k.Value).Key;
        _debugHighestDrive = highestDrive;

        // Clears a destroyed or dead target so that the drive and state handlers see null.
        if (CurrentTarget.IsNull() || CurrentTarget.IsDead)
        {
            CurrentTarget = null;
        }

        _driveMethods[highestDrive]();
        _stateMethods[_state]();
    }

    bool AnyGateDestroyed()
    {
        var enemyTeam = BattleGameState.OpponentTeam;
        return new[]
        {
            BattleState.GateForTeam(enemyTeam, MapSide.ServerSide.Left),
            BattleState.GateForTeam(enemyTeam, MapSide.ServerSide.Right),
        }.Any(gate => gate.IsNull() || gate.IsDead);
    }

    /// <summary>
    /// With both local-team gates standing it returns the one with the lower health fraction, or a
    /// random one on a tie. With one gate standing it returns that gate, and otherwise the local
    /// core.
    /// </summary>
    IGameUnit GetTargetStructure()
    {
        var friendlyTeam = BattleGameState.LocalTeam;

        var gates = new[]
        {
            BattleState.GateForTeam(friendlyTeam, MapSide.ServerSide.Left),
            BattleState.GateForTeam(friendlyTeam, MapSide.ServerSide.Right),
        }
        .Where(gameUnit => gameUnit.IsAlive() && !gameUnit.IsDead)
        .ToArray();

        if (gates.Length == 2)
        {
            if (gates[0].GetCurrentNormalizedHealth() == gates[1].GetCurrentNormalizedHealth())
            {
                // The integer Range excludes its maximum, so r is 0 or 1.
                var r = UnityEngine.Random.Range(0, 2);
                return gates[r];
            }
            var gate = gates.ByMin(gameUnit => gameUnit.GetCurrentNormalizedHealth());
            if (gate.IsAlive())
            {
                return gate;
            }
        }
        else if (gates.Length == 1)
        {
            return gates[0];
        }

        return BattleState.CoreForTeam(friendlyTeam);
    }

    void Drive_Push()
    {
        // An existing structure target is kept; any other target, or none, is replaced by the
        // chosen gate or core.
        if (CurrentTarget.IsNull() || CurrentTarget.UnitType != UnitType.Structure)
        {
            CurrentTarget = GetTargetStructure();
        }

        if (!EnemyActor.IsDead)
        {
            // Ranged AI switches to the opposed hero inside its attack range, and melee AI inside
            // the fixed aggro range, which is 6.5 units for the default of 7.
            if (!_aiIsMelee)
            {
                if (EnemyHero.GetPosition().SqrXZDistance(transform.position) < SqrAttackRange)
                {
                    CurrentTarget = EnemyActor;
                }
            }
            else if (EnemyHero.GetPosition().SqrXZDistance(transform.position) < SqrMinimumAggroRange)
            {
                CurrentTarget = EnemyActor;
            }
        }
    }

    void Drive_Harry()
    {
        var enemyHeroComponent = EnemyHero as Component;
        // With no opposed hero, Harry is reset to 0 so that another drive leads on the next frame.
        if (enemyHeroComponent.IsNull())
        {
            _drives[Drive.Harry] = 0f;
            return;
        }
        var target = enemyHeroComponent.GetComponent<IGameUnit>();
        CurrentTarget = target;
        // The targeter is reset only when the target changes, compared by reference.
        if (!ReferenceEquals(Targeter.GetAttackTarget(), target))
        {
            Targeter.SetAttackTarget(target);
        }
    }

    void Drive_Retreat()
    {
        var structure = BattleState.CoreForTeam(BattleGameState.OpponentTeam);
        CurrentTarget = null;
        // The goal is the opponent core's position, moved to z = -30.
        Mover.SetMoveGoal(structure.GetPosition().WithZ(-30));
    }

    void SetState(State state)
    {
        if (state == _state)
        {
            return;
        }
        _state = state;
        _debugState = state;
    }

    /// <summary>
    /// Runs once: it enables the agent, allows deck shuffling and unfreezes input, then hands over
    /// to Idle.
    /// </summary>
    void State_Start()
    {
        Agent.SetEnabled(true);
        Hero.ShuffleDeck = true;
        Hero.InputFreeze = false;
        SetState(State.Idle);
    }

    void State_Idle()
    {
        // With no target, it resumes an existing move goal or else stops.
        if (CurrentTarget.IsNull())
        {
            if (Mover.MovePosition != null || Mover.MoveTarget.IsAlive())
            {
                SetState(State.Move);
            }
            else
            {
                Mover.Stop();
            }
        }
        else
        {
            var dest = CurrentTarget.GetPosition();
            // Inside attack range it attacks, beyond attack range plus one it moves, and in the
            // band between the two it waits.
            if (dest.SqrXZDistance(transform.position) < SqrAttackRange)
            {
                SetState(State.Attack);
            }
            else if (dest.SqrXZDistance(transform.position) > SqrThreatRange)
            {
                // get towards z 15, no going up the lane
                Mover.SetMoveGoal(dest.WithZ(Mathf.Min(dest.z, 15)));
                SetState(State.Move);
            }
        }
    }

    void State_Move()
    {
        Mover.TryMove();
        // Reaching or losing the goal sets Idle, but the range check below can still change the
        // state again in this same frame.
        if (Mover.MovePosition == null || Agent.CloseEnoughToPointToStop((Vector3)Mover.MovePosition))
        {
            SetState(State.Idle);
            Mover.Stop();
        }
        if (CurrentTarget.IsNull())
        {
            return;
        }
        // Structures count as reached inside the 20-unit cast range, and other targets inside
        // attack range.
        float sqrRange = CurrentTarget.UnitType == UnitType.Structure ? SqrCastRange : SqrAttackRange;
        if (CurrentTarget.GetPosition().SqrXZDistance(transform.position) < sqrRange)
        {
            Mover.Stop();
            // Only targets on the local team lead to Attack; any other target returns the hero to
            // Idle.
            if (CurrentTarget.Team == BattleGameState.LocalTeam)
            {
                SetState(State.Attack);
            }
            else
            {
                SetState(State.Idle);
            }
        }
    }

    void State_Attack()
    {
        if (CurrentTarget.IsNull() || CurrentTarget.IsDead)
        {
            SetState(State.Idle);
            return;
        }
        var target = CurrentTarget.GetPosition();
        var sqrDist = target.SqrXZDistance(transform.position);
        // Card use comes first within 20 units once the cooldown has passed. Otherwise it makes a
        // basic attack inside attack range, or moves closer when the target is a hero or lies
        // beyond cast range.
        if (sqrDist <= SqrCastRange && CanUseAbility())
        {
            UseAbility();
        }
        else if (sqrDist <= SqrAttackRange)
        {
            Actor.TryBasicAttack(CurrentTarget, true, false);
        }
        else if (CurrentTarget.UnitType == UnitType.Hero || sqrDist > SqrCastRange)
        {
            SetState(State.Move);
        }
    }

    private void Despawn()
    {
        _disposables.Dispose();
    }

    void OnDestroy()
    {
        Despawn();
    }

    /// <summary>
    /// Ranges are squared to compare with SqrXZDistance; for example, an attack range of 5 gives
    /// SqrAttackRange 20.25 and SqrThreatRange 36.
    /// </summary>
    private float SqrThreatRange { get { return Mathf.Pow(Actor.UnitData.attackRange + 1, 2); } }
    private float SqrCastRange { get { return Mathf.Pow(20, 2); } }
    private float SqrMinimumAggroRange { get { return Mathf.Pow(_minimumAggroRange - 0.5f, 2); } }
    private float SqrAttackRange { get { return Mathf.Pow(Actor.UnitData.attackRange - 0.5f, 2); } }
    private float SqrEnemyHeroRange { get { return Mathf.Pow(EnemyActor.UnitData.attackRange, 2); } }
    /// <summary>
    /// Setting this also copies a live target's GameObject into the inspector debug field.
    /// </summary>
    private IGameUnit CurrentTarget { get { return _currentTarget; } set { _currentTarget = value; if (value.IsAlive()) { _debugCurrentTarget = (value as Component).gameObject; } else { _debugCurrentTarget = null; } ; } }

    IEnumerable<Drive> Drives { get { return Enum.GetValues(typeof(Drive)).Cast<Drive>(); } }
    /// <summary>
    /// The hero this AI opposes is the local team's hero.
    /// </summary>
    IHero EnemyHero { get { return BattleState.HeroForTeam(BattleGameState.LocalTeam); } }
    IActor EnemyActor { get { return (EnemyHero as Component).GetComponent<IActor>(); } }
    IBattleState BattleState { get { return InstanceProvider.Get<IBattleState>(); } }
    IBattleGameState BattleGameState { get { return InstanceProvider.Get<IBattleGameState>(); } }
    CardDataTable CardDataTable { get { return FortressDataCache.GetTable<CardDataTable>(); } }
    AbilityDataTable AbilityDataTable { get { return FortressDataCache.GetTable<AbilityDataTable>(); } }

    bool CanUseAbility()
    {
        return Time.time >= _nextAttackTime;
    }

    void UseAbility()
    {
        // shuffle
        var cards = new List<string>(Hero.EquippedCards).Shuffle();

        // Tries the cards in random order and uses the first one allowed, then sets a 7 to 14
        // second cooldown and returns to Idle. If no card is allowed, nothing changes.
        foreach (var cardId in cards)
        {
            if (Hero.CanUseCard(cardId) == CardUseError.NoError)
            {
                _nextAttackTime = Time.time + UnityEngine.Random.Range(kMinNextAttack, kMaxNextAttack);

                var pos = CalculateUsePosition(cardId);
                // The card is aimed with a screen position, so the world point is projected
                // through the main camera.
                var screenPos = Camera.main.WorldToScreenPoint(pos);

                Hero.UseCard(cardId, screenPos, true);
                SetState(State.Idle);
                break;
            }
        }
    }

    Vector3 CalculateUsePosition(string cardId)
    {
        var card = CardDataTable.GetValue(cardId);

        // Only the card's first ability decides where it is aimed.
        var ability = AbilityDataTable.GetValue(card.abilityId[0]);

        var abilityId = ability.abilityId;

        if (abilityId.Contains("spawn"))
        {
            // well kind of a hack but at the moment basically all units spawn right around their
            // heropad except the munch generator
            if (abilityId.EndsWith("gen", StringComparison.OrdinalIgnoreCase))
            {
                return Hero.GetPosition().ShiftZ(-5.0f);
            }
            return Hero.GetPosition().ShiftZ(2.0f);
        }
        // Any other ability is aimed at a live current target, or otherwise at the hero itself.
        if (CurrentTarget != null && CurrentTarget.IsAlive())
        {
            return CurrentTarget.GetPosition();
        }
        return Hero.GetPosition();
    }
}
