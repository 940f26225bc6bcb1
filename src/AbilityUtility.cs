/*
 * Adjusts ability target points, spawn points and knockback destinations so they keep clear of map
 * obstacles, the cores and the zones in front of live enemy gates. It also applies ability effects
 * (damage, healing, lifesteal, status conditions, unit spawns and projectiles) to the units that
 * the effect data selects. InitializeFields must run first. It caches the teams, the down axis,
 * core positions, gate rectangles and gate units, and subscribes to gate-death and match-end
 * streams that set the flags the other methods read. The pull-out methods chain four steps: a
 * clamp to fixed map bounds, radial obstacle shifting, core pushing and gate-rectangle trimming.
 * UseEffect resolves caster and target, spawns units and projectiles, applies per-unit effects,
 * then starts timed repeats for area conditions that have a duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Zenject;

public class AbilityUtility : IAbilityUtility
{
    /// <summary>
    /// Sign flipped at the start of every ValidateAndUpdateSpawnPosition call, so consecutive spawn
    /// searches sweep sideways in opposite directions; it starts at 1, so the first call searches
    /// with -1.
    /// </summary>
    float _alternator = 1f;

    #region Local Fields

    /// <summary>
    /// Set by InitializeFields; the enemy team is derived from the local one through
    /// TeamUtility.GetOtherTeam.
    /// </summary>
    Team _localTeam;
    Team _enemyTeam;

    /// <summary>
    /// Reset to false by InitializeFields and set to true by the matching gate's died stream; while
    /// a flag is false, that gate's rectangle and spawn-blocker radius still shift points.
    /// </summary>
    bool _local_leftGateDestroyed;
    bool _local_rightGateDestroyed;
    bool _enemy_leftGateDestroyed;
    bool _enemy_rightGateDestroyed;

    /// <summary>
    /// The enemy team's forward with X and Y zeroed and then normalized, so a forward with non-zero
    /// Z gives (0,0,1) or (0,0,-1); the rectangle builders and the shift helpers depend on it only
    /// through its z component.
    /// </summary>
    Vector3 _down;

    /// <summary>
    /// Read by the local pull-out methods for position, range and liveness, and returned as the
    /// last fallback spawn position.
    /// </summary>
    IHero _local_hero;

    /// <summary>
    /// Core positions are flattened to Y 0 so that the core radius checks against flattened points
    /// measure only XZ distance.
    /// </summary>
    Vector3 _local_corePosition;
    Vector3 _enemy_corePosition;

    /// <summary>
    /// Enemy core rectangle covering the full map width; ValidateAndUpdateSpawnPosition always
    /// shifts spawn points out of it toward its near edge.
    /// </summary>
    Rect _enemy_coreRect;

    /// <summary>
    /// Built with -_down because the local gates face the other way; only PullOutOfNoKnockbackArea
    /// uses them, for units not on the local team.
    /// </summary>
    Rect _local_leftGateRect_DownTrimmed;
    Rect _local_rightGateRect_DownTrimmed;

    /// <summary>
    /// Full rectangle, reaching kGateDownWidth on the down side and kGateForwardWidth beyond; used
    /// for spawn shifting while the local hero is in front of the gate line.
    /// </summary>
    Rect _enemy_leftGateRect;
    /// <summary>
    /// Short rectangle, reaching kGateForwardClippedWidth beyond the gate; used for spawn shifting
    /// once the local hero is behind the gate line.
    /// </summary>
    Rect _enemy_leftGateRect_Clipped;
    /// <summary>
    /// Rectangle reaching only one sixth of kGateDownWidth on the down side; used by the pull-out
    /// methods for target and knockback trimming.
    /// </summary>
    Rect _enemy_leftGateRect_DownTrimmed;

    Rect _enemy_rightGateRect;
    Rect _enemy_rightGateRect_Clipped;
    Rect _enemy_rightGateRect_DownTrimmed;

    /// <summary>
    /// Gate units resolved once in InitializeFields; their died streams drive the destroyed flags,
    /// and their X positions pick the side for knockback trimming.
    /// </summary>
    IGameUnit _local_leftGate;
    IGameUnit _local_rightGate;
    IGameUnit _enemy_leftGate;
    IGameUnit _enemy_rightGate;

    /// <summary>
    /// Set by the match-ended stream; once true, PlayEffectAudio no longer starts sounds.
    /// </summary>
    bool _matchEnded;

    #endregion Local Fields

    //KeepAway Constants
    private const float kObstacleRadius = 7f;
    /// <summary>
    /// Squared radii are compared against sqrMagnitude so the inside tests need no square root; 7
    /// squared is 49 and 5 squared is 25.
    /// </summary>
    private const float kObstacleRadiusSqr = kObstacleRadius * kObstacleRadius;
    private const float kCoreRadius = 5f;
    private const float kCoreRadiusSqr = kCoreRadius * kCoreRadius;

    /// <summary>
    /// Fallback speed for TryMove when design data has no MotionEffect.MoveSpeed entry and the
    /// effect has no moveSpeed of its own.
    /// </summary>
    private const float kMoveSpeedDefault = 40f;

    /// <summary>
    /// Radius around the enemy core and each live enemy gate that ValidateAndUpdateSpawnPosition
    /// pushes spawn points out to, unless spawn blocks are ignored.
    /// </summary>
    private const float kEstimatedSpawnBlockerRadius = 14f;
    /// <summary>
    /// Widths feed the rectangle builders: a rectangle spans its down width on the down side of the
    /// structure and its forward width on the opposite side, so its total Z length is their sum.
    /// </summary>
    private const float kGateDownWidth = 6f;
    private const float kGateForwardWidth = 100f;
    private const float kGateForwardClippedWidth = 3f;
    private const float kCoreDownWidth = 2f;
    private const float kCoreForwardWidth = 100f;

    #region Event Fields

    /// <summary>
    /// Each subscription adds a handler to OnBasicAttack and disposing it removes the handler, so
    /// subscribers receive exactly the ids passed to ReportBasicAttack while they are subscribed.
    /// </summary>
    public UniRx.IObservable<ushort> ObserveBasicAttack()
    {
        return Observable.FromEvent<ushort>(
            h => OnBasicAttack += h,
            h => OnBasicAttack -= h);
    }
    /// <summary>
    /// Raises OnBasicAttack with the target id for every current ObserveBasicAttack subscriber.
    /// </summary>
    public void ReportBasicAttack(ushort targetId)
    {
        // The delegate is read into a local first, so a handler removed after this read does not
        // change the delegate list being invoked.
        Action<ushort> handler = OnBasicAttack;
        handler.SafeEvaluate(targetId);
    }

    event Action<ushort> OnBasicAttack;

    /// <summary>
    /// Holds the five subscriptions made by InitializeFields; it is disposed and replaced on each
    /// InitializeFields call.
    /// </summary>
    CompositeDisposable _disposables;

    #endregion Event Fields

    #region Injected

    /// <summary>
    /// Zenject fills these fields after construction, so they can be used from InitializeFields
    /// onward but not in a constructor.
    /// </summary>
    [Inject]
    IAudioManager AudioManager;
    [Inject]
    IBattleNavigation BattleNavigation;
    [Inject]
    IBattleState BattleState;
    [Inject]
    IBattleGameState BattleGameState;
    [Inject]
    IDesignDataManager DesignDataManager;
    [Inject]
    IEntityManager EntityManager;
    [Inject]
    IFortressDataCache FortressDataCache;
    [Inject]
    IHotspotLocator HotspotLocator;
    [Inject]
    INetworking Networking;
    [Inject]
    IQuadCollisionManager QuadCollisionManager;
    [Inject]
    ITeamUtility TeamUtility;
    [Inject]
    ITimerManager TimerManager;
    [Inject]
    IWaveManager WaveManager;
    [Inject]
    CurrentMatchParameters CurrentMatchParameters;
    [Inject]
    IBatchManager BatchManager;
    [Inject]
    IResourceManager ResourceManager;
    [Inject]
    IUnityObjectManager UnityObjectManager;
    [Inject]
    IDataTableManager DataTableManager;

    #endregion Injected

    #region Obstacle Initial Values

    /// <summary>
    /// Centres of the six circular no-spell obstacles at Y 0, mirrored across both axes;
    /// RadialObstacle tests them in this order and returns the first whose kObstacleRadius circle
    /// holds the point.
    /// </summary>
    readonly Vector3[] kObstacles = new Vector3[6] {
        new Vector3 (0f, 0f, +15f), new Vector3 (0f, 0f, -15f),
        new Vector3 (-24f, 0f, +20f), new Vector3 (-24f, 0f, -20f),
        new Vector3 (+24f, 0f, +20f), new Vector3 (+24f, 0f, -20f)
    };

    /// <summary>
    /// Disposes the repeat timer stored in _scRepeatDisposable, which holds only the most recent
    /// RepeatedlyTryApplyStatusCondition subscription, and the gate and match-end subscriptions.
    /// </summary>
    void OnDestroy()
    {
        if(_scRepeatDisposable != null)
        {
            _scRepeatDisposable.Dispose();
        }
        if(_disposables != null)
        {
            _disposables.Dispose();
        }
    }
    #endregion Obstacle Initial Values

    #region Interface Overrides

    #region Interface Implementations

    /// <summary>
    /// Every other method reads the fields set here, so this must run after injection and before
    /// use. The .Value reads on the rectangle builders throw InvalidOperationException if a gate or
    /// the enemy core is not alive at this point, because those builders return null in that case.
    /// Calling it again resets all flags and replaces the subscriptions.
    /// </summary>
    public void InitializeFields(Team localTeam)
    {
        _localTeam = localTeam;
        _enemyTeam = TeamUtility.GetOtherTeam(_localTeam);

        _local_leftGateDestroyed = false;
        _local_rightGateDestroyed = false;
        _enemy_leftGateDestroyed = false;
        _enemy_rightGateDestroyed = false;

        // Example: an enemy forward of (0.2, 0.5, -3) becomes (0, 0, -3) and then normalizes to
        // (0, 0, -1).
        _down = TeamUtility.TeamForward(_enemyTeam).WithX(0f).WithY(0f).normalized;

        _local_hero = BattleState.HeroForTeam(_localTeam);

        _local_corePosition = BattleState.CoreForTeam(_localTeam).GetPosition().WithY(0);
        _enemy_corePosition = BattleState.CoreForTeam(_enemyTeam).GetPosition().WithY(0);

        // Enemy rectangles use _down and local ones use -_down, so each rectangle reaches its
        // short down extent toward the side it guards.
        _enemy_coreRect = GetCoreRect(_enemyTeam, _down).Value;

        _local_leftGateRect_DownTrimmed = GetLeftGateRect_DownTrimmed(_localTeam, -_down).Value;
        _local_rightGateRect_DownTrimmed = GetRightGateRect_DownTrimmed(_localTeam, -_down).Value;

        _enemy_leftGateRect = GetLeftGateRect(_enemyTeam, _down).Value;
        _enemy_leftGateRect_Clipped = GetLeftGateRect_Clipped(_enemyTeam, _down).Value;
        _enemy_leftGateRect_DownTrimmed = GetLeftGateRect_DownTrimmed(_enemyTeam, _down).Value;

        _enemy_rightGateRect = GetRightGateRect(_enemyTeam, _down).Value;
        _enemy_rightGateRect_Clipped = GetRightGateRect_Clipped(_enemyTeam, _down).Value;
        _enemy_rightGateRect_DownTrimmed = GetRightGateRect_DownTrimmed(_enemyTeam, _down).Value;

        // Client-side left and right are mapped to server sides first, so the left and right
        // fields match the gates the local player sees.
        _local_leftGate = BattleState.GateForTeam(_localTeam,
            BattleState.ServerSideForClientSide(MapSide.ClientSide.Left));
        _local_rightGate = BattleState.GateForTeam(_localTeam,
            BattleState.ServerSideForClientSide(MapSide.ClientSide.Right));
        _enemy_leftGate = BattleState.GateForTeam(_enemyTeam,
            BattleState.ServerSideForClientSide(MapSide.ClientSide.Left));
        _enemy_rightGate = BattleState.GateForTeam(_enemyTeam,
            BattleState.ServerSideForClientSide(MapSide.ClientSide.Right));

        _matchEnded = false;

        // The old subscriptions are disposed before new ones are made, so re-initialising does not
        // leave earlier gate handlers setting flags.
        if(_disposables != null)
        {
            _disposables.Dispose();
        }
        _disposables = new CompositeDisposable();
        _local_leftGate.GetOnDiedObservable().Subscribe(() => { _local_leftGateDestroyed = true; }).AddTo(_disposables);
        _local_rightGate.GetOnDiedObservable().Subscribe(() => { _local_rightGateDestroyed = true; }).AddTo(_disposables);
        _enemy_leftGate.GetOnDiedObservable().Subscribe(() => { _enemy_leftGateDestroyed = true; }).AddTo(_disposables);
        _enemy_rightGate.GetOnDiedObservable().Subscribe(() => { _enemy_rightGateDestroyed = true; }).AddTo(_disposables);
        BattleGameState.ObserveMatchEnded().Subscribe(() => { _matchEnded = true; }).AddTo(_disposables);
    }

    #region Map Obstacle Handling

    /// <summary>
    /// Compares the squared XZ distance from the point to each obstacle centre against 49. Example:
    /// point (3,0,18) against (0,0,15) gives a difference of (3,0,3), squared length 18, so
    /// (0,0,15) is returned. The point must have a value, since .Value is read directly.
    /// </summary>
    private Vector3? RadialObstacle(Vector3? point)
    {
        foreach(var obstacle in kObstacles)
        {
            if((point.Value - obstacle).WithY(0f).sqrMagnitude <= kObstacleRadiusSqr)
            {
                return obstacle;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for a missing point or a dead local hero. Otherwise it runs the general
    /// no-spell pull, limits the hero-to-point distance to the hero's MaxRange, and resolves any
    /// obstacle the range clamp lands in. A final obstacle pass then applies a rotated push-out.
    /// </summary>
    public Vector3? PullOutOfNoSpellArea_ForWeapon(Vector3? point)
    {
        if(!point.HasValue)
        {
            return null;
        }

        if(!_local_hero.IsAlive())
        {
            return null;
        }

        // PullOutOfNoSpellArea always returns a value, so the .Value read here cannot throw.
        var point2 = PullOutOfNoSpellArea(point.Value);
        var p2 = point2.Value;
        var p1 = _local_hero.GetPosition();

        float magMax = _local_hero.MaxRange;
        var A = (p2 - p1).WithY(0f);
        float magA = A.MagApprox_XZ();
        //Constraints on magnitude
        if(magA > magMax)
        {
            // Scales the offset down to MaxRange while keeping the point's height. Example: hero
            // at (0,0,0), MaxRange 10, point (20,0,0): A is (20,0,0), magA is about 20, so p2 is
            // about (10,y,0). MagApprox_XZ is an approximation, so the result is near MaxRange
            // rather than exactly on it.
            p2 = p1.WithY(p2.y) + A * magMax / magA;
            var obstacle = RadialObstacle(p2);
            if(obstacle != null)
            {
                var v1 = (p2 - obstacle.Value).WithY(0f);
                var v2 = (p1 - obstacle.Value).WithY(0f);

                // The signed angle about the up axis, from obstacle→point to obstacle→hero, is
                // passed as the rotation applied to the push-out direction.
                var angle = Vector3.SignedAngle(v1, v2, Vector3.up);

                p2 = PullOutOfNoSpellArea(p2, angle).Value;

                A = (p2 - p1).WithY(0f);
                magA = A.MagApprox_XZ();

                // The result of this branch is set here: the spot 0.1 beyond the obstacle radius
                // on the line from the obstacle centre toward the hero. Example: obstacle
                // (0,0,15), hero at the origin: the direction is (0,0,-1), so p2 is (0,0,7.9),
                // with Y 0.
                p2 = obstacle.Value + (p1 - obstacle.Value).WithY(0f).normalized * (kObstacleRadius + 0.1f);
            }
        }

        // Runs whether or not the range clamp fired; a point already placed 7.1 from its obstacle
        // is outside the 7-unit radius and passes through unchanged.
        var obstacle2 = RadialObstacle(p2);
        if(obstacle2 != null)
        {
            var v1 = (p2 - obstacle2.Value).WithY(0f);
            var v2 = (p1 - obstacle2.Value).WithY(0f);

            var angle = Vector3.SignedAngle(v1, v2, Vector3.up);

            p2 = PullOutOfNoSpellArea(p2, angle).Value;
        }
        return p2;
    }

    /// <summary>
    /// Uses the enemy hero when isAI is set and the local hero otherwise, returning null for a
    /// missing point or a dead hero. There is no range clamp. ignoreEnemyGates and isAI are passed
    /// to both pull passes, so the gate-line test uses the same hero and team throughout.
    /// </summary>
    public Vector3? PullOutOfNoSpellArea_ForCastable(Vector3? point, bool ignoreEnemyGates = false, bool isAI = false)
    {
        IHero hero;
        if(isAI)
        {
            hero = BattleState.HeroForTeam(_enemyTeam);
        }
        else
        {
            hero = _local_hero;
        }

        if(!point.HasValue || !hero.IsAlive())
        {
            return null;
        }

        var point2 = PullOutOfNoSpellArea(point.Value, 0f, false, ignoreEnemyGates, isAI);
        var p2 = point2.Value;
        var p1 = hero.GetPosition();

        //HandleKeepAway

        //This needs to be used by the ui when the ability is used.  If there is an object, shift it with the min radius of the obstacle(s)
        var obstacle = RadialObstacle(p2);
        // The second pass gets the signed angle, so the push-out from the obstacle is turned by
        // the angle from obstacle→point to obstacle→caster instead of going straight out from the
        // centre.
        if(obstacle != null)
        {
            var v1 = (p2 - obstacle.Value).WithY(0);
            var v2 = (p1 - obstacle.Value).WithY(0);

            var angle = Vector3.SignedAngle(v1, v2, Vector3.up);

            p2 = PullOutOfNoSpellArea(p2, angle, false, ignoreEnemyGates, isAI).Value;
        }

        return p2;
    }

    /// <summary>
    /// Applies four stages in order: clamp X and Z to fixed bounds, push out of a radial obstacle
    /// unless told not to, push out of either core's radius, and trim into the live enemy gate
    /// rectangles while the caster is in front of the enemy gate line. Every path returns a value
    /// despite the nullable return type.
    /// </summary>
    private Vector3? PullOutOfNoSpellArea(Vector3 point,
        float radialShiftAngleOffset = 0f, bool ignoreRadialObstacles = false, bool ignoreEnemyGates = false, bool isAI = false)
    {
        IHero hero;
        Team team;
        if(isAI)
        {
            hero = BattleState.HeroForTeam(_enemyTeam);
            team = _enemyTeam;
        }
        else
        {
            hero = _local_hero;
            team = _localTeam;
        }

        var p1 = hero.GetPosition();
        // Setting ignoreEnemyGates makes this flag true, which skips the gate trimming at the end.
        bool isBehindEnemyGateLine = ignoreEnemyGates ? true : BattleState.IsBehindEnemyGateLine(team, p1);

        var p2 = point;

        //First Down Trimming
        if(p2.z > -11f && p2.z < 11f)
        {
            if(p2.x < -24.5f)
            {
                p2 = p2.WithX(-24.5f);
            }

            if(p2.x > 24.5f)
            {
                p2 = p2.WithX(24.5f);
            }
        }
        else
        {
            if(p2.x < -20f)
            {
                p2 = p2.WithX(-20f);
            }

            if(p2.x > 20f)
            {
                p2 = p2.WithX(20f);
            }
        }

        if(p2.z < -47f)
        {
            p2 = p2.WithZ(-47f);
        }

        if(p2.z > 47)
        {
            p2 = p2.WithZ(47f);
        }

        if(!ignoreRadialObstacles)
        {
            var obstacle = RadialObstacle(p2);
            //Radial Obstacle Shifting
            if(obstacle != null)
            {
                // Example with angle 0: obstacle (0,0,15) and point (3,0,18) give a direction
                // (3,0,3) that normalizes to about (0.707,0,0.707). Times 7.1 this is
                // (5.02,0,5.02), so p2 becomes (5.02,y,20.02). A non-zero angle turns this offset
                // about Y. A point exactly on the centre normalizes to zero and stays at the
                // centre.
                var localDirToObstacle = p2.WithY(0) - obstacle.Value.WithY(0);
                var radialShiftRot = Quaternion.Euler(0f, radialShiftAngleOffset, 0f);
                var radialShift = radialShiftRot * localDirToObstacle.normalized * (kObstacleRadius + 0.1f);
                p2 = (obstacle.Value + radialShift).WithY(p2.y);
            }

        }

        //Center Pull Shifting
        var localDirToHero = p2.WithY(0) - _local_corePosition;
        var enemyDirToHero = p2.WithY(0) - _enemy_corePosition;

        // The local core is checked first, and the else-if means at most one core push happens.
        // Example: local core (0,0,-40) and point (3,0,-40): the squared distance 9 is at most 25,
        // so the point moves to about (5,y,-40), on the core radius along its own direction.
        if(localDirToHero.sqrMagnitude <= kCoreRadiusSqr)
        {
            //If directly on Core or core will project onto heroes zero value, need a new directional vector
            if(localDirToHero.sqrMagnitude < 0.1f)
            {
                localDirToHero = p1 - _local_corePosition;
            }
            p2 = (_local_corePosition + localDirToHero.NormApprox_XZ() * (kCoreRadius)).WithY(p2.y);
        }
        else if(enemyDirToHero.sqrMagnitude <= kCoreRadiusSqr)
        {
            //If directly on Core or core will project onto heroes zero value, need a new directional vector
            if(enemyDirToHero.sqrMagnitude < 0.1f)
            {
                enemyDirToHero = p1 - _enemy_corePosition;
            }
            p2 = (_enemy_corePosition + enemyDirToHero.NormApprox_XZ() * (kCoreRadius)).WithY(p2.y);
        }

        //Backdoor Trimming
        if(!isBehindEnemyGateLine)
        {
            if(!_enemy_leftGateDestroyed)
            {
                p2 = ShiftDownWithRect(p2, _enemy_leftGateRect_DownTrimmed, _down);
            }

            if(!_enemy_rightGateDestroyed)
            {
                p2 = ShiftDownWithRect(p2, _enemy_rightGateRect_DownTrimmed, _down);
            }
        }

        return p2;
    }

    /// <summary>
    /// Returns null for a missing point or a dead local hero; otherwise clamps to MaxRange as in
    /// the weapon no-spell path, then hands the point to the raycast-based PullOutOfCollidingArea.
    /// </summary>
    public Vector3? PullOutOfCollidingArea_ForWeapon(Vector3? point)
    {
        if(!point.HasValue)
        {
            return null;
        }

        if(!_local_hero.IsAlive())
        {
            return null;
        }

        var p2 = point.Value;
        var p1 = _local_hero.GetPosition();

        float magMax = _local_hero.MaxRange;
        var A = (p2 - p1).WithY(0f);
        float magA = A.MagApprox_XZ();
        //Constraints on magnitude
        if(magA > magMax)
        {
            p2 = p1.WithY(p2.y) + A * magMax / magA;
        }

        p2 = PullOutOfCollidingArea(p2);
        return p2;
    }

    /// <summary>
    /// Returns null for a missing point or a dead local hero; unlike the weapon variant there is no
    /// range clamp before the collision pull.
    /// </summary>
    public Vector3? PullOutOfCollidingArea_ForCastable(Vector3? point)
    {
        if(!point.HasValue)
        {
            return null;
        }

        if(!_local_hero.IsAlive())
        {
            return null;
        }

        var point2 = PullOutOfCollidingArea(point.Value);
        return point2;
    }

    /// <summary>
    /// Works entirely at Y 0 and always uses the local hero and team. It stops the point short of
    /// the first physics hit on the ray from hero to point, then pushes it out of the enemy core
    /// radius. Finally it trims into the live enemy gate rectangles while the hero is in front of
    /// the gate line.
    /// </summary>
    private Vector3 PullOutOfCollidingArea(Vector3 point)
    {
        var p1 = _local_hero.GetPosition().WithY(0);

        bool isBehindEnemyGateLine = BattleState.IsBehindEnemyGateLine(_localTeam, p1);

        var p2 = point.WithY(0);
        //Raycast and check for obstacle interaction
        RaycastHit hit;
        // The ray has no length limit. Example: hero (0,0,0), point (0,0,10), hit at (0,0,4): p2
        // becomes (0,0,3.8), pulled back 0.2 toward the hero.
        if(Physics.Raycast(p1, p2 - p1, out hit))
        {
            p2 = hit.point;
            p2 += (p1 - p2).normalized * 0.2f;
        }

        // A hit beyond the requested point would move it farther away, so the original point is
        // restored. Example: a hit at (0,0,15) gives 14.8, which is farther than 10, so p2 is
        // (0,0,10).
        if((p2 - p1).sqrMagnitude > (point.WithY(0) - p1).sqrMagnitude)
        {
            p2 = point.WithY(0);
        }

        //Center Pull Shifting
        var enemyDirToHero = (p2.WithY(0) - _enemy_corePosition);
        var magEnemyDirToHero = enemyDirToHero.MagApprox_XZ();
        // Only the enemy core is checked here, and the push follows the core-to-hero direction
        // rather than the point's own direction. Example: core (0,0,40), hero (0,0,20), p2
        // (1,0,38): p2 becomes about (0,0,35).
        if(magEnemyDirToHero <= kCoreRadius)
        {
            p2 = (_enemy_corePosition + (p1 - _enemy_corePosition).NormApprox_XZ() * (kCoreRadius));
        }

        //Backdoor Trimming
        if(!isBehindEnemyGateLine)
        {
            if(!_enemy_leftGateDestroyed)
            {
                p2 = ShiftDownWithRect(p2, _enemy_leftGateRect_DownTrimmed, _down);
            }

            if(!_enemy_rightGateDestroyed)
            {
                p2 = ShiftDownWithRect(p2, _enemy_rightGateRect_DownTrimmed, _down);
            }
        }

        return p2;
    }

    /// <summary>
    /// Works for a unit of either team and does not depend on the local hero. It uses the same
    /// bounds clamp as the no-spell pull. The radial shift lands exactly on kObstacleRadius with no
    /// 0.1 margin. Core pushes follow the point's own offset. Gate trimming guards the gate on the
    /// same X side as the point, for the team opposing unitTeam.
    /// </summary>
    public Vector3? PullOutOfNoKnockbackArea(Team unitTeam, Vector3 knockbackOrigin, Vector3? point, Vector3? radialShiftRef)
    {
        if(!point.HasValue)
        {
            return null;
        }

        var p2 = point.Value;

        //First Down Trimming
        if(p2.z > -11f && p2.z < 11f)
        {
            if(p2.x < -24.5f)
            {
                p2 = p2.WithX(-24.5f);
            }

            if(p2.x > 24.5f)
            {
                p2 = p2.WithX(24.5f);
            }
        }
        else
        {
            if(p2.x < -20f)
            {
                p2 = p2.WithX(-20f);
            }

            if(p2.x > 20f)
            {
                p2 = p2.WithX(20f);
            }
        }

        if(p2.z < -47f)
        {
            p2 = p2.WithZ(-47f);
        }

        if(p2.z > 47f)
        {
            p2 = p2.WithZ(47f);
        }

        //Radial Obstacle Shifting
        var obstacle = RadialObstacle(p2);
        if(obstacle != null)
        {
            var localDirToObstacle = p2.WithY(0) - obstacle.Value.WithY(0);
            // With radialShiftRef given, the point goes to the obstacle edge facing the reference.
            // Example: obstacle (0,0,15) and reference (0,0,0) give (0,y,8), whatever side the
            // point was on.
            if(radialShiftRef.HasValue)
            {
                var refDirToObstacle = (radialShiftRef.Value - obstacle.Value).WithY(0);
                p2 = (obstacle.Value + refDirToObstacle.normalized * kObstacleRadius).WithY(p2.y);
            }
            else
            {
                p2 = (obstacle.Value + localDirToObstacle.normalized * kObstacleRadius).WithY(p2.y);
            }
        }

        //Center Pull Shifting
        var localDirToPoint = p2.WithY(0) - _local_corePosition;
        var enemyDirToPoint = p2.WithY(0) - _enemy_corePosition;

        // There is no hero to fall back on, so the push direction is always the point's own offset
        // from the core centre.
        if(localDirToPoint.sqrMagnitude <= kCoreRadiusSqr)
        {
            p2 = (_local_corePosition + localDirToPoint.NormApprox_XZ() * (kCoreRadius)).WithY(p2.y);
        }
        else if(enemyDirToPoint.sqrMagnitude <= kCoreRadiusSqr)
        {
            p2 = (_enemy_corePosition + enemyDirToPoint.NormApprox_XZ() * (kCoreRadius)).WithY(p2.y);
        }

        //Backdoor Trimming
        if(unitTeam == _localTeam)
        {
            if(!_enemy_leftGateDestroyed
                && Mathf.Sign(p2.x) == Mathf.Sign(_enemy_leftGate.GetPosition().x)
                && !BattleState.IsBehindEnemyGateLine(unitTeam, knockbackOrigin))
            {
                p2 = ShiftDownWithRect(p2, _enemy_leftGateRect_DownTrimmed, _down);
            }
            else if(!_enemy_rightGateDestroyed
                && Mathf.Sign(p2.x) == Mathf.Sign(_enemy_rightGate.GetPosition().x)
                && !BattleState.IsBehindEnemyGateLine(unitTeam, knockbackOrigin))
            {
                p2 = ShiftDownWithRect(p2, _enemy_rightGateRect_DownTrimmed, _down);
            }
        }
        else
        {
            if(!_local_leftGateDestroyed
                && Mathf.Sign(p2.x) == Mathf.Sign(_local_leftGate.GetPosition().x)
                && !BattleState.IsBehindEnemyGateLine(unitTeam, knockbackOrigin))
            {
                p2 = ShiftDownWithRect(p2, _local_leftGateRect_DownTrimmed, -_down);
            }
            else if(!_local_rightGateDestroyed
                && Mathf.Sign(p2.x) == Mathf.Sign(_local_rightGate.GetPosition().x)
                && !BattleState.IsBehindEnemyGateLine(unitTeam, knockbackOrigin))
            {
                p2 = ShiftDownWithRect(p2, _local_rightGateRect_DownTrimmed, -_down);
            }
        }

        return p2;
    }

    #endregion Map Obstacle Handling

    /// <summary>
    /// Looks up the effect's data and plays its audio block only when the match has not ended and
    /// the path is non-empty. The sound is attached to the caster's GameObject when the caster id
    /// is positive and the entity is alive; otherwise it plays without an owner. The returned
    /// handle cancels the sound by its id when disposed, and a handle is returned even when no
    /// sound started.
    /// </summary>
    public IDisposable PlayEffectAudio(AbilityEffectParameters parameters)
    {
        var abilityData = GetAbilityData(parameters);
        var effectData = abilityData.abilityEffects[parameters.EffectIndex];
        var audioId = Guid.Empty;
        if(!_matchEnded && !string.IsNullOrEmpty(effectData.audioBlockPath))
        {
            if(!parameters.IsNull() && parameters.CasterId._Data > 0)
            {
                var casterEntity = EntityManager.FindEntity(parameters.CasterId);
                if(casterEntity.IsAlive())
                {
                    audioId = AudioManager.PlaySFX(effectData.audioBlockPath, ((Component) casterEntity).gameObject,
                        1f);
                }
                else
                {
                    audioId = AudioManager.PlaySFX(effectData.audioBlockPath, null, 1f);
                }
            }
            else
            {
                audioId = AudioManager.PlaySFX(effectData.audioBlockPath, null, 1f);
            }
        }
        return Disposable.Create(Functional.WeakLambda<IAudioManager>(AudioManager, audioManager => { audioManager.CancelSFX(audioId); }));
    }

    /// <summary>
    /// Moves at most speed × deltaTime toward the destination without overshooting. Example: speed
    /// 40 and deltaTime 0.02 give a step of 0.8. The step is kept only if the nearest walkable node
    /// with the team's traversable tags, at the step's height, equals it exactly; otherwise the
    /// source is returned, so the mover stays put this frame.
    /// </summary>
    public Vector3 TryMove(AbilityEffectData effectData, Vector3 source, Vector3 destination, Team team)
    {
        var speed = DesignDataManager.GetCachedValue("MotionEffect.MoveSpeed", kMoveSpeedDefault); //default
        if(!effectData.IsNull() && !effectData.moveSpeed.IsNull())
        {
            speed = effectData.moveSpeed.Value;
        }
        var newDestination = Vector3.MoveTowards(source, destination, speed * Time.deltaTime);

        var constraint = new Pathfinding.NNConstraint
        {
            //in order to calculate distance using only X and Z coordinates
            distanceXZ = true,

            //in order to calculate nodes with the specified tag only
            constrainTags = true,

            //in order to calculate walkable nodes only
            constrainWalkability = true,

            //in order to filter nodes with the specified tag only
            tags = BattleNavigation.GetTraversableTags(team)
        };

        var nearestPosition = AstarPath.active.GetNearest(newDestination, constraint);

        if(nearestPosition.clampedPosition.WithY(newDestination.y) != newDestination)
        {
            //the new destination be outside the nav collider.
            //keep the source for now.
            return source;
        }
        return newDestination;
    }

    /// <summary>
    /// A stunned live caster gets an empty set and nothing is spawned or applied. Otherwise spawns
    /// and projectiles come first and ignore ignoreList. Damage, healing and status conditions then
    /// apply to each selected unit not in ignoreList with a valid type multiplier. Lifesteal is
    /// restored once after the loop, and duration effects start timed repeats. The returned set
    /// holds every selected unit, including skipped ones.
    /// </summary>
    public HashSet<IAbilityEffectHandler> UseEffect(IEntity entity,
        Vector3 position, Quaternion rotation, Vector2[] spawnPositions,
        AbilityEffectParameters parameters, IList<IShape> shapes, HashSet<IAbilityEffectHandler> ignoreList = null)
    {
        var TargetUnit = EntityManager.FindEntity<IGameUnit>(parameters.TargetId);
        var CasterUnit = EntityManager.FindEntity<IGameUnit>(parameters.CasterId);

        if(CasterUnit.IsAlive() && ((Actor) CasterUnit).Stunned)
        {
            return new HashSet<IAbilityEffectHandler>();
        }

        var abilityData = GetAbilityData(parameters);
        var effectData = abilityData.abilityEffects[parameters.EffectIndex];

        SpawnUnits(CasterUnit, position, spawnPositions, effectData, parameters);
        SpawnProjectile(CasterUnit, TargetUnit, rotation, effectData, parameters);

        var team = parameters.Team;
        // Merges the units from every appliesToLocations entry, drops dead ones and, when
        // maxUnitsAppliesTo is set, keeps the nearest ones.
        var unitsToApplyTo = GetUnitsToApplyTo(CasterUnit, TargetUnit, team, effectData.maxUnitsAppliesTo,
            effectData, shapes);
        var lifestealAmount = 0f;
        foreach(var unit in unitsToApplyTo)
        {
            if(ignoreList != null && ignoreList.Contains(unit))
            {
                continue;
            }

            // A null multiplier means the unit's type has no entry in damageMultiplier; units with
            // no UnitType get 1.
            var multiplier = MultiplierForUnit(unit, effectData.damageMultiplier);
            if(!multiplier.HasValue)
            {
                continue; //Cannot apply to this unit type
            }

            #region Effect Data

            if(effectData.damage.HasValue)
            {
                var damage = 0f;
                // Non-negative damage is scaled directly. Example: damage 10,
                // OutgoingDamageMultiplier 1.5, type multiplier 0.5 and adder 2 give 10 × 1.5 ×
                // 0.5 + 2 = 9.5. A negative value instead uses the caster's basic-attack
                // first-effect damage as the base. With base 20 and the same factors that gives 20
                // × 1.5 × 0.5 + 2 = 17.
                if(effectData.damage.Value >= 0f)
                {
                    damage = effectData.damage.Value * parameters.OutgoingDamageMultiplier * multiplier.Value +
                             parameters.OutgoingDamageAdder;
                }
                else
                {
                    if(!(CasterUnit is IActor))
                    {
                        Debug.LogError("CasterUnit of ability effect is not an Actor!");
                    }
                    var unitData = GetUnitData(((IActor) CasterUnit).UnitId);
                    var basicAttackAbilityData = GetAbilityData(unitData.basicAbilityId);
                    if(!basicAttackAbilityData.abilityEffects[0].damage.HasValue)
                    {
                        Debug.LogError("CasterUnit's basicAttack has no damage value!");
                    }
                    var basicAttackDamageAmount = basicAttackAbilityData.abilityEffects[0].damage.Value;
                    damage = basicAttackDamageAmount * parameters.OutgoingDamageMultiplier * multiplier.Value +
                             parameters.OutgoingDamageAdder;
                }
                // When the target reflects and the caster is alive, the caster takes the damage.
                // When the target does not reflect, it takes the damage, with the second argument
                // true if its StatusConditionContainer holds at least one shield. A reflecting
                // target with a dead caster takes nothing.
                if(unit.IsAlive())
                {
                    if(CasterUnit.IsAlive() && ((Actor)unit).IsReflectingAbility)
                    {
                        ((IAbilityEffectHandler) CasterUnit).ApplyDamage(damage, true, true, false);
                    }
                    else if(!((Actor)(object)unit).IsReflectingAbility)
                    {
                        StatusConditionContainer scc = ((MonoBehaviour) unit).transform.GetComponent<StatusConditionContainer>();
                        unit.ApplyDamage(damage,
                            scc != null && scc.ShieldCount > 0 ? true : false,
                            false, false);
                        }
                }

                // Lifesteal builds up from the computed damage for each unit. It adds the effect's
                // own multiplier and, for Basic abilities, every LifestealMultiplier status
                // condition on the caster, taken per target unit type.
                if(effectData.lifestealMultiplier.HasValue)
                {
                    lifestealAmount += damage * effectData.lifestealMultiplier.Value;
                }
                //Apply lifesteal amount through mastery. This uses master status conditions to lifesteal (target himself)
                if(!CasterUnit.IsNull() && abilityData.abilityType == AbilityType.Basic) 
                {
                    var actor = (Actor) CasterUnit;
                    var scc = actor.StatusConditionContainer;
                    // ToArray takes a snapshot, so the loop runs over a copy of the caster's
                    // current status conditions.
                    var scps = scc.StatusConditions.ToArray();
                    foreach(var scp in scps)
                    {
                        var statusConditionId = scp.StatusConditionId;
                        var scd = StatusConditionUtils.GetStatusConditionData(DataTableManager, statusConditionId);
                        //Can add other things like Leap
                        var lifesteal = scd.statusConditionTypes.TryGetValue(StatusConditionType.LifestealMultiplier);
                        if(!lifesteal.IsNull() && unit.UnitType.HasValue)
                        {
                            var lifestealMultiplier = lifesteal.amount[unit.UnitType.Value];
                            lifestealAmount += damage * lifestealMultiplier;
                        }
                    }
                }
            }

            // Healing is scaled by the unit-type multiplier but not by the outgoing damage
            // multiplier or adder.
            if (effectData.heal.HasValue)
            {
                unit.RestoreHealth(effectData.heal.Value * multiplier.Value);
            }
            if (effectData.statusConditions != null && effectData.statusConditions.Count > 0)
            {
                foreach (var statusCondition in effectData.statusConditions)
                {
                    var actualEffect = statusCondition;

                    // A comma-separated entry such as "a,b,c" is split and shuffled, and the first
                    // id is used, so each unit gets one randomly chosen condition per application.
                    if (statusCondition.Contains(","))
                    {
                        actualEffect = statusCondition.Split(',').ToList().Shuffle().FirstOrDefault();
                    }
                    var statusConditionParams = new StatusConditionParameters(actualEffect, position);

                    var statusConditionData = StatusConditionUtils.GetStatusConditionData(DataTableManager, actualEffect);
                    var isKnockback = statusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.Knockback);
                    var isWind = statusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.Wind);

                    // Knockback and wind take the caster's flattened position as origin, so the
                    // push runs away from the caster; a dead caster falls back to the effect
                    // position.
                    if (isKnockback || isWind)
                    {
                        statusConditionParams = new StatusConditionParameters(actualEffect,
                            CasterUnit.IsAlive() ? CasterUnit.GetPosition().WithY(0) : position);
                    }

                    if (unit.IsAlive())
                    {
                        // World targets receive the condition without any reflection check. A
                        // reflecting unit with a live caster sends it back to the caster, with the
                        // origin moved to the reflecting unit's flattened position.
                        if (effectData.appliesToLocations.Contains(EffectAppliesToLocation.WorldFriendly)
                            || effectData.appliesToLocations.Contains(EffectAppliesToLocation.WorldEnemy))
                        {
                            unit.ApplyStatusCondition(statusConditionParams);
                        }
                        else if (CasterUnit.IsAlive() && ((Actor)(object)unit).IsReflectingAbility)
                        {
                            statusConditionParams = new StatusConditionParameters(statusConditionParams.StatusConditionId,
                                ((MonoBehaviour) unit).transform.position.WithY(0));
                            CasterUnit.ApplyStatusCondition(statusConditionParams);
                        }
                        else if (!((Actor)(object)unit).IsReflectingAbility)
                        {
                            unit.ApplyStatusCondition(statusConditionParams);
                        }
                    }
                }
            }
            #endregion
        }

        // The summed lifesteal is restored to the caster in one call after all units are
        // processed.
        if (lifestealAmount > 0 && !CasterUnit.IsNull())
        {
            CasterUnit.RestoreHealth(lifestealAmount);
        }

        // Index applyTo pairs the i-th appliesToLocations entry with the i-th statusConditions id.
        // Only area locations start repeats, each applying every 0.2 s for effectDuration, and
        // knockback, wind, stun and self-replicate conditions are skipped.
        if (effectData.effectDuration.HasValue)
        {
            for (int applyTo = 0; applyTo < effectData.appliesToLocations.Count; applyTo++)
            {
                if (effectData.appliesToLocations.Count <= applyTo) continue;
                switch (effectData.appliesToLocations[applyTo])
                {
                    case EffectAppliesToLocation.AreaEnemy:
                    case EffectAppliesToLocation.AreaFriendly:
                    case EffectAppliesToLocation.AreaLandEnemy:
                    case EffectAppliesToLocation.AreaFriendlyExceptCaster:
                        //apply delayed effect effect
                        {
                            if (effectData.statusConditions.Count <= applyTo)
                                continue;
                            var statusConditionId = effectData.statusConditions[applyTo];
                            if (String.IsNullOrEmpty(statusConditionId))
                                continue;
                            var delayedStatusConditionData =
                                StatusConditionUtils.GetStatusConditionData(DataTableManager,
                                    statusConditionId);

                            var isKnockback = delayedStatusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.Knockback);
                            var isWind = delayedStatusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.Wind);
                            var isStun = delayedStatusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.Stun);
                            var isSelfReplicate = delayedStatusConditionData.statusConditionTypes.ContainsKey(StatusConditionType.SelfReplicate);


                            // Don't apply knockback and wind for status condition with duration
                            if (isKnockback || isWind || isStun || isSelfReplicate) continue;

                            var statusConditionParametersDelayed =
                                new StatusConditionParameters(statusConditionId, position);

                            if (effectData.appliesToLocations[applyTo] == EffectAppliesToLocation.AreaFriendly)
                            {
                                RepeatedlyTryApplyStatusCondition(team, statusConditionParametersDelayed, shapes,
                                    0.2f, effectData.effectDuration.Value, ignoreList);
                            }
                            else if (effectData.appliesToLocations[applyTo] == EffectAppliesToLocation.AreaFriendlyExceptCaster)
                            {
                                // A live caster's handler is added to ignoreList, creating the set
                                // if needed. A set passed in by the caller gets the caster added
                                // to it.
                                if (CasterUnit.IsAlive() && !CasterUnit.IsDead)
                                {
                                    var handler =
                                            ((Component)
                                                    ((Actor)(object)CasterUnit).transform)
                                            .GetComponent<IAbilityEffectHandler>();
                                    if (handler.IsAlive())
                                    {
                                        if (ignoreList.IsNull())
                                        {
                                            ignoreList = new HashSet<IAbilityEffectHandler>();
                                        }
                                        ignoreList.Add(handler);
                                    }
                                }
                                RepeatedlyTryApplyStatusCondition(team, statusConditionParametersDelayed, shapes,
                                    0.2f, effectData.effectDuration.Value, ignoreList);
                            }
                            else if (effectData.appliesToLocations[applyTo] ==
                                     EffectAppliesToLocation.AreaEnemy)
                            {
                                RepeatedlyTryApplyStatusCondition(TeamUtility.GetOtherTeam(team),
                                    statusConditionParametersDelayed,
                                    shapes, 0.2f, effectData.effectDuration.Value, ignoreList);
                            }
                            else if (effectData.appliesToLocations[applyTo] ==
                                     EffectAppliesToLocation.AreaLandEnemy)
                            {
                                // AreaLandEnemy repeats reach only ground, hero and structure
                                // units of the other team.
                                var typesToInclude = new[]
                                {
                                    UnitType.Ground, UnitType.Hero,UnitType.Structure
                                };
                                RepeatedlyTryApplyStatusCondition(TeamUtility.GetOtherTeam(team),
                                    statusConditionParametersDelayed,
                                    shapes, 0.2f, effectData.effectDuration.Value, ignoreList, typesToInclude);
                            }
                            break;
                        }
                }
            }
        }
        // The set is built from the selection before ignoreList and multiplier filtering, so
        // skipped units are included too.
        return new HashSet<IAbilityEffectHandler>(unitsToApplyTo);
    }

    /// <summary>
    /// Maps one location to its units. Area locations overlap the shapes and filter by team, type
    /// or the excluded caster. World locations return that team's world actor. Caster and Target
    /// return a one-element list, or an empty one when the unit is null. Any other value throws
    /// NotSupportedException.
    /// </summary>
    public List<IAbilityEffectHandler> GetUnitsToApplyTo(IGameUnit CasterUnit, IGameUnit TargetUnit, Team Team,
        EffectAppliesToLocation appliesTo, IList<IShape> shapes)
    {
        if(appliesTo == EffectAppliesToLocation.AreaEnemy)
        {
            return GetUnitsToApplyToInArea(TeamUtility.GetOtherTeam(Team), shapes);
        }
        if(appliesTo == EffectAppliesToLocation.AreaLandEnemy)
        {
            var typesToInclude = new[] { UnitType.Ground, UnitType.Hero, UnitType.Structure };
            return GetUnitsToApplyToInArea(TeamUtility.GetOtherTeam(Team), shapes, typesToInclude);
        }
        if(appliesTo == EffectAppliesToLocation.AreaFriendly)
        {
            return GetUnitsToApplyToInArea(Team, shapes);
        }
        if(appliesTo == EffectAppliesToLocation.AreaFriendlyExceptCaster)
        {
            return GetUnitsToApplyToInArea(Team, shapes, null, CasterUnit);
        }
        if(appliesTo == EffectAppliesToLocation.WorldEnemy)
        {
            return new List<IAbilityEffectHandler>
            {
                BattleState.WorldActorForTeam(TeamUtility.GetOtherTeam(Team))
            };
        }
        if(appliesTo == EffectAppliesToLocation.WorldFriendly)
        {
            return new List<IAbilityEffectHandler>
            {
                BattleState.WorldActorForTeam(Team)
            };
        }
        if(appliesTo == EffectAppliesToLocation.Caster)
        {
            if(CasterUnit != null)
            {
                return new List<IAbilityEffectHandler>()
                {
                    CasterUnit
                };
            }

            return new List<IAbilityEffectHandler>();
        }
        if(appliesTo == EffectAppliesToLocation.Target)
        {
            if(TargetUnit != null)
            {
                return new List<IAbilityEffectHandler>()
                {
                    TargetUnit
                };
            }

            return new List<IAbilityEffectHandler>();
        }

        throw new NotSupportedException("EffectAppliesTo." + appliesTo + " implemented is missing");
    }

    #region Non-Interface Implementations

    /// <summary>
    /// Re-applies the condition to units inside the shapes every repeatPeriod seconds, starting
    /// immediately. The subscription replaces the one held in _scRepeatDisposable.
    /// </summary>
    private void RepeatedlyTryApplyStatusCondition(Team Team, StatusConditionParameters parameters,
        IList<IShape> shapes, float repeatPeriod, float repeatDuration, HashSet<IAbilityEffectHandler> ignoreList = null, UnitType[] typesToInclude = null)
    {
        //Add 1 so you guarantee it's greater than the duration
        var repeatCount = (int) (repeatDuration / repeatPeriod) + 1;
        _scRepeatDisposable =
            Observable.Timer(TimeSpan.FromSeconds(0),
                TimeSpan.FromSeconds(repeatPeriod)).Take(repeatCount).Subscribe(
                _ =>
                {
                    TryApplyStatusCondition(Team, parameters, shapes, ignoreList, typesToInclude);
                });
    }

    /// <summary>
    /// Queries the shapes afresh on each call, so units that enter the area later are affected.
    /// Units in ignoreList and reflecting units are skipped, and nothing is reflected back to the
    /// caster here.
    /// </summary>
    private void TryApplyStatusCondition(Team Team, StatusConditionParameters parameters, IList<IShape> shapes,
        HashSet<IAbilityEffectHandler> ignoreList = null, UnitType[] typesToInclude = null)
    {
        //for area effect, apply all possible towers
        var unitsToAttack = GetUnitsToApplyToInArea(Team, shapes, typesToInclude).WhereIf(ignoreList != null,
            unit => !ignoreList.Contains(unit));

        foreach (var unit in unitsToAttack)
        {
            if (unit.IsAlive() && !((Actor)(object)unit).IsReflectingAbility)
            {
                unit.ApplyStatusCondition(parameters);
            }
        }
    }

    #endregion Non-Interface Implementations

    #endregion Interface Implementations

    #endregion Interface Implementations

    #region Non-Interface Overrides

    /// <summary>
    /// Example with multipliers {Hero: 0.5}: a Hero gets 0.5, a Structure gets null, and a unit
    /// with no type gets 1. A null result makes UseEffect skip the unit entirely.
    /// </summary>
    private float? MultiplierForUnit(IAbilityEffectHandler unit, Dictionary<UnitType, float> multipliers)
    {
        if(!unit.UnitType.HasValue)
        {
            return 1f;
        }

        float multiplier;
        if(multipliers.TryGetValue(unit.UnitType.Value, out multiplier))
        {
            return multiplier;
        }

        return null;
    }

    /// <summary>
    /// Does nothing without spawn entries. The ids are expanded by count, so [{a,2},{b,1}] gives a,
    /// a, b. The first id's unit type drives position validation for all spawns. TeamA spawns face
    /// 180° about Y. An id containing "paratrooper" sends every unit to the single unvalidated
    /// effect position.
    /// </summary>
    void SpawnUnits(IGameUnit CasterUnit, Vector3 position,
        Vector2[] _spawnPositions, AbilityEffectData effectData,
        AbilityEffectParameters parameters)
    {
        if(effectData.spawnList == null || effectData.spawnList.Count <= 0) return;

        var spawnOrigin = position;
        var team = parameters.Team;
        var rotation = team == Team.TeamA ? Quaternion.Euler(new Vector3(0, 180, 0)) : Quaternion.identity;
		var unitIds = effectData.spawnList.SelectMany(
			spawnData => Enumerable.Repeat(spawnData.unitId, spawnData.count)
		);
        var typeOfUnitSpawn = GetUnitData(unitIds.ElementAt(0)).unitType;
		var spawnHeightProbe = Vector3.zero;
        
        if(unitIds.ElementAt(0).Contains("paratrooper"))
        {
            var spawnPositions = new List<UniRx.Tuple<Vector3, Quaternion>>();
            spawnPositions.Add(UniRx.Tuple.Create(position, rotation));
            WaveManager.SpawnUnits(CasterUnit, team, unitIds, spawnPositions, parameters.DeployTime);
        }
        else
        {
            var spawnPositions = new List<UniRx.Tuple<Vector3, Quaternion>>();

            // Without layout offsets every unit spawns at the effect position, unvalidated; with
            // offsets each one is validated separately.
            if (_spawnPositions == null || _spawnPositions.Length == 0)
            {
                spawnPositions.Add(UniRx.Tuple.Create(position + spawnHeightProbe, rotation));
            }
            else
            {
                foreach (var spawnPosition in _spawnPositions)
                {
                    // The offset converted by ToVector3XZ is added to the origin and rotated about
                    // the origin by the team rotation, so TeamA's layout is turned 180° about the
                    // spawn origin.
                    Vector3 temp = spawnPosition.ToVector3XZ() + spawnOrigin;
                    Vector3 initialSpawnPosition = temp.RotatedAroundPivot(spawnOrigin, rotation);


                    var spawnPos = ValidateAndUpdateSpawnPosition(initialSpawnPosition, typeOfUnitSpawn,
                        parameters.IgnoreSpawnBlock, team);


                    spawnPositions.Add(UniRx.Tuple.Create(spawnPos + spawnHeightProbe, rotation));
                }
            }
            WaveManager.SpawnUnits(CasterUnit, team, unitIds, spawnPositions, parameters.DeployTime);
        }
    }

    /// <summary>
    /// Runs these steps in order: shift out of the enemy core rectangle, shift by the gate
    /// rectangles, push out of the core and gate blocker radii, then use a shortcut between core
    /// and gate. If none returns, a sideways search looks for a clear navmesh spot and falls back
    /// to the local hero's position. Single-player TeamB always ignores spawn blocks.
    /// </summary>
    Vector3 ValidateAndUpdateSpawnPosition(Vector3 spawnPosition, UnitType spawningUnitType,
        bool ignoreSpawnBlock, Team team)
    {
        if(CurrentMatchParameters.SinglePlayer && team == Team.TeamB)
        {
            ignoreSpawnBlock = true;
        }

        Vector3 validatedPosition = new Vector3(spawnPosition.x, spawnPosition.y, spawnPosition.z);

        var p1 = _local_hero.GetPosition();
        bool isBehindEnemyGateLine = BattleState.IsBehindEnemyGateLine(_localTeam, p1);

        // The direction from the spawn point to the local hero sets the search axis; a spawn point
        // on the hero gives a zero direction, so _down is used instead.
        var dirToHero = p1.WithY(0f) - spawnPosition.WithY(0f);
        dirToHero = dirToHero.NormApprox_XZ();
        if(dirToHero.MagApprox_XZ() < 0.01)
        {
            dirToHero = _down;
        }

        Vector3 currentTestPosition = validatedPosition;

        //Core: Backdoor Trimming
        currentTestPosition = ShiftDownWithRect(currentTestPosition, _enemy_coreRect, _down);

        if(!ignoreSpawnBlock)
        {
            // Once the hero is behind the gate line, points inside a clipped rectangle move to its
            // far Z edge. Otherwise points inside a full rectangle move to its near Z edge.
            if(isBehindEnemyGateLine)
            {
                if(!_enemy_leftGateDestroyed)
                {
                    currentTestPosition = ShiftForwardWithRect(currentTestPosition, _enemy_leftGateRect_Clipped, _down);
                }

                if(!_enemy_rightGateDestroyed)
                {
                    currentTestPosition = ShiftForwardWithRect(currentTestPosition, _enemy_rightGateRect_Clipped, _down);
                }
            }
            else
            {
                if(!_enemy_leftGateDestroyed)
                {
                    currentTestPosition = ShiftDownWithRect(currentTestPosition, _enemy_leftGateRect, _down);
                }

                if(!_enemy_rightGateDestroyed)
                {
                    currentTestPosition = ShiftDownWithRect(currentTestPosition, _enemy_rightGateRect, _down);
                }
            }
        }

        if(!ignoreSpawnBlock)
        {
			Vector3 _corePos = _enemy_corePosition;
			// A destroyed gate's position is taken as the origin; the gate checks below also
			// require the destroyed flag to be false.
			Vector3 _leftGatePos = !_enemy_leftGateDestroyed ? _enemy_leftGate.GetPosition() : Vector3.zero;
			Vector3 _rightGatePos = !_enemy_rightGateDestroyed ? _enemy_rightGate.GetPosition() : Vector3.zero;

			var localDirToCore = (currentTestPosition - _corePos).WithY(0);
			var magLocalDirToCore = localDirToCore.MagApprox_XZ();

			var localDirToLeftGate = (currentTestPosition - _leftGatePos).WithY(0);
			var magLocalDirToLeftGate = localDirToLeftGate.MagApprox_XZ();

			var localDirToRightGate = (currentTestPosition - _rightGatePos).WithY(0);
			var magLocalDirToRightGate = localDirToRightGate.MagApprox_XZ();

			// Example: core (0,0,40) and test point (0,0,30): the offset (0,0,-10) has magnitude
			// 10, which is at most 14, so the point moves to (0,0,26). The search axis is then
			// reset to _down.
			if (magLocalDirToCore <= kEstimatedSpawnBlockerRadius)
			{
				var localDirNorm = localDirToCore / magLocalDirToCore;
				currentTestPosition = _corePos + (localDirNorm) * kEstimatedSpawnBlockerRadius;

				dirToHero = _down;
			}
			else
			{
				if (!_enemy_leftGateDestroyed && magLocalDirToLeftGate <= kEstimatedSpawnBlockerRadius)
				{
					var localDirNorm = localDirToLeftGate / magLocalDirToLeftGate;
					currentTestPosition = _leftGatePos + (localDirNorm) * kEstimatedSpawnBlockerRadius;

					dirToHero = _down;
				}
				else if (!_enemy_rightGateDestroyed && magLocalDirToRightGate <= kEstimatedSpawnBlockerRadius)
				{
					var localDirNorm = localDirToRightGate / magLocalDirToRightGate;
					currentTestPosition = _rightGatePos + (localDirNorm) * kEstimatedSpawnBlockerRadius;

					dirToHero = _down;
				}
			}

			var gatesAreClose = (Vector3?)null;

			// A dot product below -0.8 means the core and the gate lie on nearly opposite sides of
			// the test point, an angle above about 143°. It uses the offsets measured before the
			// radius push.
			if(!_enemy_leftGateDestroyed
				&& Vector3.Dot((localDirToCore / magLocalDirToCore), (localDirToLeftGate / magLocalDirToLeftGate)) < -0.8f)
			{
				gatesAreClose = (_corePos + _leftGatePos) / 2f;
			}
			else if(!_enemy_rightGateDestroyed
				&& Vector3.Dot((localDirToCore / magLocalDirToCore), (localDirToRightGate / magLocalDirToRightGate)) < -0.8f)
			{
				gatesAreClose = (_corePos + _rightGatePos) / 2f;

			}

			if(gatesAreClose != null)
			{
				var baseToGatesAvgPosition = _corePos - gatesAreClose.Value;
				var perpendicularToGates = new Vector3(-baseToGatesAvgPosition.z, 0, baseToGatesAvgPosition.x);

				// Returns the core–gate midpoint moved up to 5 units either way along the
				// horizontal perpendicular to the core-to-midpoint line, bypassing the collision
				// search.
				return gatesAreClose.Value + perpendicularToGates * UnityEngine.Random.Range (-5f, 5f) /
					perpendicularToGates.MagApprox_XZ ();
			}
        }

		float increment = 0.5f;

        _alternator = -_alternator;
        // Four passes of 10 steps each restart from the same point. Each pass remaps the axis
        // (x,z) to (alt·z, alt·x), which alternates between two directions. Example with alt -1
        // and axis (0,0,1): the passes use (-1,0,0), then (0,0,1), then (-1,0,0), then (0,0,1).
        for(int iter = 0; iter <= 3; iter++)
        {
            var testPosition = new Vector3(currentTestPosition.x, currentTestPosition.y, currentTestPosition.z);

            dirToHero = new Vector3(_alternator * dirToHero.z, 0f, _alternator * dirToHero.x);
            for(int step = 0; step < 10; ++step)
            {
                //Keep the position on the navigable area so spawned units are not bypassed
                testPosition = GetSpawnMapShift(testPosition, team);
                // The spot is clear when no collider within 0.5 blocks. With ignoreSpawnBlock,
                // colliders carrying a Circle of radius 5 or more are left out of the test.
                var collisions = QuadCollisionManager.OverlapCircle(testPosition, increment);
                if (!collisions
                	.Where(collider => !ignoreSpawnBlock || collider.transform.GetComponent<Circle>() == null
                		|| collider.transform.GetComponent<Circle>().Radius < 5f)
                    .Any(collider => IsColliderBlocked(collider, team, spawningUnitType)))
                {
                    return testPosition;
                }

                testPosition += dirToHero;
            }
        }

        Debug.Log("Fail-Shift Testing FAILED");
        // After 40 failed tests the local hero's unflattened position is returned.
        return p1;
    }

    /// <summary>
    /// Calls compile only when DEBUG_DRAWRECT is defined; the rectangle is drawn as a 10-unit-tall
    /// green box at Y 0.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_DRAWRECT")]
    private void DebugDrawRect(Rect rect)
    {
        var bounds = new Bounds(new Vector3(rect.center.x, 0f, rect.center.y), new Vector3(rect.size.x, 10f, rect.size.y));
        bounds.DrawBounds(Color.green, 5f, true);
    }

    /// <summary>
    /// Rect X maps to world X and Rect Y maps to world Z. It covers the half map on the gate's X
    /// side, from -50 to 0 or from 0 to 50. Example: gate (-15,0,30) with down (0,0,-1): the near
    /// edge is 24 and the far edge 130, so Z spans 24..130. Returns null for a dead gate.
    /// </summary>
    Rect? GetLeftGateRect(Team team, Vector3 down)
    {
        var gate = BattleState.GateForTeam(team, BattleState.ServerSideForClientSide(MapSide.ClientSide.Left));
        if(!gate.IsAlive())
        {
            return null;
        }

        var c = gate.GetPosition();

        var left = c.x < 0 ? -50 : 0;

        var close = down * kGateDownWidth;
        var far = -down * kGateForwardWidth;

        var bot = Mathf.Min((c + close).z, (c + far).z);

        var width = 50f;
        var length = kGateForwardWidth + kGateDownWidth;

        return new Rect(left, bot, width, length);
	}

    /// <summary>
    /// With the same gate the forward extent is only 3, so Z spans 24..33 (bottom 24, length 9).
    /// </summary>
    Rect? GetLeftGateRect_Clipped(Team team, Vector3 down)
    {
        var gate = BattleState.GateForTeam(team, BattleState.ServerSideForClientSide(MapSide.ClientSide.Left));
        if(!gate.IsAlive())
        {
            return null;
        }

        var c = gate.GetPosition();

        var left = c.x < 0 ? -50 : 0;

		var close = down * kGateDownWidth;
		var far = -down * kGateForwardClippedWidth;

        var bot = Mathf.Min((c + close).z, (c + far).z);

        var width = 50f;
		var length = (kGateForwardClippedWidth + kGateDownWidth);

        DebugDrawRect(new Rect(left, bot, width, length));

		return new Rect(left, bot, width, length);
	}


    /// <summary>
    /// Same construction as GetLeftGateRect, using the right gate resolved through the server side.
    /// </summary>
    Rect? GetRightGateRect(Team team, Vector3 down)
    {
        var gate = BattleState.GateForTeam(team, BattleState.ServerSideForClientSide(MapSide.ClientSide.Right));
        if(!gate.IsAlive())
        {
            return null;
        }

        var c = gate.GetPosition();

        var left = c.x < 0 ? -50 : 0;

		var close = down * kGateDownWidth;
		var far = -down * kGateForwardWidth;

		var bot = Mathf.Min((c + close).z, (c + far).z);

        var width = 50f;
		var length = kGateForwardWidth + kGateDownWidth;

		return new Rect (left, bot, width, length);
	}

	/// <summary>
	/// Same construction as GetLeftGateRect_Clipped, using the right gate.
	/// </summary>
	Rect? GetRightGateRect_Clipped(Team team, Vector3 down)
	{
        var gate = BattleState.GateForTeam(team, BattleState.ServerSideForClientSide(MapSide.ClientSide.Right));
        if(!gate.IsAlive())
        {
            return null;
        }

        var c = gate.GetPosition();

        var left = c.x < 0 ? -50 : 0;

		var close = down * kGateDownWidth;
		var far = -down * kGateForwardClippedWidth;

        var bot = Mathf.Min((c + close).z, (c + far).z);

        var width = 50f;
		var length = (kGateForwardClippedWidth + kGateDownWidth);

		return new Rect(left, bot, width, length); 
	}

    /// <summary>
    /// The down extent is 6 / 6 = 1. With the example gate this gives a near edge of 29 and a far
    /// edge of 130, a length of 101.
    /// </summary>
    Rect? GetLeftGateRect_DownTrimmed(Team team, Vector3 down)
    {
        var gate = BattleState.GateForTeam(team, BattleState.ServerSideForClientSide(MapSide.ClientSide.Left));
        if(!gate.IsAlive())
        {
            return null;
        }

        var c = gate.GetPosition();

        var left = c.x < 0 ? -50 : 0;

		var close = down * kGateDownWidth / 6f;
		var far = -down * kGateForwardWidth;

		var bot = Mathf.Min((c + close).z, (c + far).z);

        var width = 50f;
		var length = kGateForwardWidth + kGateDownWidth / 6f;

		return new Rect (left, bot, width, length);
	}

	/// <summary>
	/// Same construction as GetLeftGateRect_DownTrimmed, using the right gate.
	/// </summary>
	Rect? GetRightGateRect_DownTrimmed(Team team, Vector3 down)
	{
        var gate = BattleState.GateForTeam(team, BattleState.ServerSideForClientSide(MapSide.ClientSide.Right));
        if(!gate.IsAlive())
        {
            return null;
        }

		var c = gate.GetPosition ();

		var left = c.x < 0 ? -50 : 0;

		var close = down * kGateDownWidth / 6f;
		var far = -down * kGateForwardWidth;

		var bot = Mathf.Min((c + close).z, (c + far).z);

		var width = 50f;
		var length = kGateForwardWidth + kGateDownWidth / 6f;

		return new Rect (left, bot, width, length);
	}

	/// <summary>
	/// Spans the full X range -50..50, reaching 2 on the down side and 100 beyond. Example: core
	/// (0,0,40) with down (0,0,-1) gives Z 38..140. Returns null for a dead core.
	/// </summary>
	Rect? GetCoreRect(Team team, Vector3 down)
	{
        var core = BattleState.CoreForTeam(team);
        if(!core.IsAlive())
        {
            return null;
        }

		var c = core.GetPosition();

		var left = -50;

		var close = down * kCoreDownWidth;
		var far = -down * kCoreForwardWidth;

		var bot = Mathf.Min((c + close).z, (c + far).z);

		var width = 100f;
		var length = kCoreForwardWidth + kCoreDownWidth;

		return new Rect (left, bot, width, length);
	}

	/// <summary>
	/// A point whose XZ lies inside the rectangle gets Z set to the smaller absolute edge times
	/// -down.z. Example: rectangle Z 29..130, down (0,0,-1), point (-10,0,35): min(29,130) × 1
	/// gives Z 29. Points outside pass through unchanged.
	/// </summary>
	Vector3 ShiftDownWithRect(Vector3 currentTestPosition, Rect rect, Vector3 down)
	{
		if(rect.Contains(currentTestPosition.XZToXY()))
		{
			var botEdge = Mathf.Min(Mathf.Abs(rect.yMin), Mathf.Abs(rect.yMax)) * -down.z;
			
			return currentTestPosition.WithZ(botEdge);
		}
		return currentTestPosition;
	}

	/// <summary>
	/// The counterpart of ShiftDownWithRect, taking the larger absolute edge. Example: clipped
	/// rectangle Z 24..33, down (0,0,-1): a point inside gets Z 33.
	/// </summary>
	Vector3 ShiftForwardWithRect(Vector3 currentTestPosition, Rect rect, Vector3 down)
	{
		if(rect.Contains(currentTestPosition.XZToXY()))
		{
			var length = Mathf.Max(Mathf.Abs(rect.yMin), Mathf.Abs(rect.yMax)) * -down.z;

			return currentTestPosition.WithZ(length);
		}
		return currentTestPosition;
	}

    /// <summary>
    /// Snaps the point to the nearest walkable node carrying one of the team's traversable tags,
    /// keeping the original height, and returns the snapped point whenever it differs.
    /// </summary>
    Vector3 GetSpawnMapShift(Vector3 spawnPosition, Team team)
    {
        var constraint = new Pathfinding.NNConstraint
        {
            //in order to calculate distance using only X and Z coordinates
            distanceXZ = true,

            //in order to calculate nodes with the specified tag only
            constrainTags = true,

            //in order to calculate walkable nodes only
            constrainWalkability = true,

            //in order to filter nodes with the specified tag only
            tags = BattleNavigation.GetTraversableTags(team)
        };

        var nearestPosition = AstarPath.active.GetNearest(spawnPosition, constraint);
        var cp = nearestPosition.clampedPosition.WithY(spawnPosition.y);
        if(cp != spawnPosition)
        {
            return cp;
        }

        return spawnPosition;
    }


    /// <summary>
    /// The ISpawnBlocker is looked up on the collider, then in its children, and blocks only when
    /// it is alive and blocks this team. Structures are always blocked by such a blocker. Other
    /// units are not blocked when the collider belongs to a creep or hero, and are blocked
    /// otherwise.
    /// </summary>
    bool IsColliderBlocked(ShapeCollider shapeCollider, Team team, UnitType spawningUnitType)
    {
        var spawnBlocker = shapeCollider.transform.GetComponent<ISpawnBlocker>();
        if(spawnBlocker.IsNull())
        {
            spawnBlocker = shapeCollider.transform.GetComponentInChildren<ISpawnBlocker>();
        }
        if(spawnBlocker.IsAlive() && spawnBlocker.BlocksTeam(team))
        {
            if(spawningUnitType == UnitType.Structure)
            {
                //structures can't pass
                return true;
            }

            //creeps and heroes can't pass over each other's spawning area
            if((shapeCollider.GetComponentInParent<Creep>().IsAlive()
                || shapeCollider.GetComponentInParent<Hero>().IsAlive()))
            {
                //above will return 'true', if one of them is in the spawn area
                return false;
            }

            //at this point, only other structures are left in our spawn area. Creeps and heroes can't pass
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing without a projectileId. The target hotspot comes from a random hotspot (falling
    /// back to the passed location) or from the target unit. A comma list picks one id at random.
    /// Outside single player the projectile is recorded with the batch manager and instantiated
    /// locally for the local team. In single player it is network-instantiated with the effect
    /// team's authority.
    /// </summary>
    void SpawnProjectile(IGameUnit CasterUnit, IGameUnit TargetUnit, Quaternion rotation, AbilityEffectData effectData,
        AbilityEffectParameters parameters)
    {
        if(string.IsNullOrEmpty(effectData.projectileId))
        {
            return;
        }

        var abilityData = GetAbilityData(parameters);
        var targetHotspotLocation = parameters.TargetHotspotLocation;
        if(abilityData.targetingType == TargetingType.RandomHotspot)
        {
            var randomHotspotLocation = HotspotLocator.GetRandomHotspotLocation(CasterUnit, parameters.AbilityID);
            targetHotspotLocation = randomHotspotLocation.HasValue ? randomHotspotLocation.Value : parameters.TargetHotspotLocation;
        }
        else
        {
            targetHotspotLocation = HotspotLocator.GetHotspotLocation(TargetUnit, abilityData.targetHotspot,
                parameters.TargetHotspotLocation);
        }

        var projectileId = effectData.projectileId;
        if(projectileId.Contains(","))
        {
            projectileId = projectileId.Split(',').ToList().Shuffle().FirstOrDefault();
        }
        var projectileData = ProjectileDataTable.GetValue(projectileId);
        var prefab = projectileData.prefab;

        var projectileParameters = new ProjectileParameters
        {
            AbilityId = parameters.AbilityID,
            TargetLocation = parameters.TargetLocation,
            CasterId = parameters.CasterId,
            TargetId = parameters.TargetId,
            TargetHotspot = abilityData.targetHotspot,
            TargetHotspotLocation = targetHotspotLocation,
            OutgoingDamageMultiplier = parameters.OutgoingDamageMultiplier,
            OutgoingDamageAdder = parameters.OutgoingDamageAdder
        };

        var position = HotspotLocator.GetHotspotLocation(CasterUnit, abilityData.casterHotspot, parameters.CasterHotspotLocation);
        var team = parameters.Team;
        // Ids are narrowed to ushort for the network data; an id that is not alive becomes 0.
        ushort cid = projectileParameters.CasterId.IsAlive() ? (ushort) projectileParameters.CasterId._Data : (ushort) 0;
        ushort tid = projectileParameters.TargetId.IsAlive() ? (ushort) projectileParameters.TargetId._Data : (ushort) 0;
        var units = new ActorNetworkData
        {
            Team = team,
            UnitId = projectileId
        };
        var projectileNetworkData = new ProjectileNetworkData
        {
            Team = team,
            AbilityId = projectileParameters.AbilityId,
            UnitId = projectileId,
            CasterId = cid,
            TargetId = tid,
            TargetHotspot = projectileParameters.TargetHotspot,
            OutgoingDamageMultiplier = projectileParameters.OutgoingDamageMultiplier,
            OutgoingDamageAdder = projectileParameters.OutgoingDamageAdder,
            TargetHotspotLocation = projectileParameters.TargetHotspotLocation,
            TargetLocation = projectileParameters.TargetLocation
        };

        // True whenever the match is not single player, choosing the local instantiate branch.
        var onProjectileCreated = CurrentMatchParameters.SinglePlayer == false;
        if(onProjectileCreated)
        {
            var uniqueIdentifier = new UniqueIdentifier();
            var targetLocation = projectileNetworkData.TargetLocation;
            var abilityId = projectileNetworkData.AbilityId;
            var outgoingDamageMultiplier = projectileNetworkData.OutgoingDamageMultiplier;
            var outgoingDamageAdder = projectileNetworkData.OutgoingDamageAdder;
            var targetHotspot = projectileNetworkData.TargetHotspot;

            BatchManager.RecordProjectileSpawn(uniqueIdentifier, prefab, position, rotation, abilityId, cid, tid,
                targetLocation);

            var loadedObj = ResourceManager.LoadAsset(prefab);
            var gameObjectAsset = loadedObj as GameObject;
            // The batch spawn is recorded before this check, so it is recorded even if the asset
            // is not a GameObject with an Entity component and nothing is instantiated.
            if(!gameObjectAsset.IsNull() && !gameObjectAsset.GetComponent<Entity>().IsNull())
            {
                var instance = UnityObjectManager.Instantiate(loadedObj, position, rotation);
                var entity = instance.GetComponent<Entity>();
                entity.Identifier = uniqueIdentifier;
                entity.AuthorityId = BattleState.AuthorityIdForTeam(BattleGameState.LocalTeam);
                var initialData = new Dictionary<string, object>();
                initialData.Add("unitId", projectileId);
                initialData.Add("team", BattleGameState.LocalTeam);
                initialData.Add("AbilityId", abilityId);
                initialData.Add("CasterId", cid);
                initialData.Add("TargetId", tid);
                initialData.Add("TargetHotspot", targetHotspot);
                initialData.Add("OutgoingDamageMultiplier", outgoingDamageMultiplier);
                initialData.Add("OutgoingDamageAdder", outgoingDamageAdder);
                initialData.Add("TargetHotspotLocation", targetHotspotLocation);
                initialData.Add("TargetLocation", targetLocation);
                entity.Initialize(initialData);
            }
        }
        else
        {
            var worker = EntityManager.InstantiateNetwork(prefab, position, rotation, true,
                BattleState.AuthorityIdForTeam(team), units, projectileNetworkData);
            // Subscribe is called on the returned worker here.
            worker.Subscribe();
        }
    }

    /// <summary>
    /// Returns nothing without locations. Units are merged across locations, skipping dead ones, so
    /// a unit matched by two locations appears twice. With maxUnitsAppliesTo the units are ranked
    /// by squared distance from the first alive shape component, else the caster, else the target.
    /// Without any such point the first N in merge order are taken.
    /// </summary>
    IEnumerable<IAbilityEffectHandler> GetUnitsToApplyTo(IGameUnit CasterUnit, IGameUnit TargetUnit,
        Team Team, int? maxUnitsAppliesTo,
        AbilityEffectData effectData, IList<IShape> shapes)
    {
        if(effectData.appliesToLocations == null || effectData.appliesToLocations.Count <= 0)
        {
            return Enumerable.Empty<IAbilityEffectHandler>();
        }

        var units = new List<IAbilityEffectHandler>();

        foreach(var appliesTo in effectData.appliesToLocations)
        {
            var list = GetUnitsToApplyTo(CasterUnit, TargetUnit, Team, appliesTo, shapes);
            foreach(var unit in list)
            {
                if(unit.IsDead)
                {
                    continue;
                }
                units.Add(unit);
            }
        }

        if(!maxUnitsAppliesTo.HasValue)
        {
            return units;
        }

        //Prioritize by short distance
        Vector3? point = null;
        Component firstValidComponent = null;
        foreach(var shape in shapes)
        {
            var component = shape as Component;
            if(!component.IsAlive())
            {
                continue;
            }
            firstValidComponent = component;
            break;
        }
        if(firstValidComponent.IsAlive())
        {
            // The full position is kept, and the ranking below compares full positions.
            point = firstValidComponent.transform.position;
        }
        else if(CasterUnit.IsAlive())
        {
            point = CasterUnit.GetPosition();
        }
        else if(TargetUnit.IsAlive())
        {
            point = TargetUnit.GetPosition();
        }
                
        if (!point.HasValue)
        {
            return units.Take(maxUnitsAppliesTo.Value);
        }

        // Only IGameUnit handlers have a position, so other handlers are dropped before ranking.
        // Example: max 2 with squared distances 9, 1 and 16 keeps the units at 1 and 9.
        var filteredUnits = new List<IAbilityEffectHandler>();
        foreach (var handler in units)
        {
            if (handler is IGameUnit)
            {
                filteredUnits.Add(handler);
            }
        }

        var cp = point.Value;
        return filteredUnits.OrderBy(unit => ((IGameUnit) unit).GetPosition().SqrDistance(cp)).Take(maxUnitsAppliesTo.Value);
    }

    /// <summary>
    /// Overlaps the shapes through the quad collision manager and then filters the hits by team,
    /// optional unit types and the optional excluded unit.
    /// </summary>
    List<IAbilityEffectHandler> GetUnitsToApplyToInArea(Team team, IList<IShape> shapes, UnitType[] typesToInclude = null, IGameUnit unitToExclude = null)
    {
        //I added this so it's easier to weed out different routes since this overlapshapes gets overlapping adjacent objects
        var hits = QuadCollisionManager.OverlapShapes(shapes);
        return ToIAbilityEffectHandlerWithTeam(hits, team, typesToInclude, unitToExclude).ToList();
    }

    /// <summary>
    /// Keeps components that carry an IAbilityEffectHandler on the given team. When a type list is
    /// given the handler's type must be in it, and the excluded unit is matched by
    /// UniqueIdentifier. The query is lazy; GetUnitsToApplyToInArea materialises it with ToList.
    /// </summary>
    IEnumerable<IAbilityEffectHandler> ToIAbilityEffectHandlerWithTeam<T>(IEnumerable<T> components, Team team,
        UnitType[] typesToInclude = null, IGameUnit unitToExclude = null) where T : Component
    {
        return
            from component in components
            let abilityHandler = component.GetComponent<IAbilityEffectHandler>()
            where
                abilityHandler != null && abilityHandler.Team == team && (typesToInclude == null || typesToInclude.Contains(
                    (UnitType) abilityHandler.UnitType)) && (unitToExclude == null || ((IGameUnit) abilityHandler).UniqueIdentifier != unitToExclude.UniqueIdentifier) 
            select abilityHandler;
    }

    /// <summary>
    /// Looks up the ability by the parameters' AbilityID in the cached ability table.
    /// </summary>
    public AbilityData GetAbilityData(AbilityEffectParameters parameters)
    {
        return FortressDataCache.GetTable<AbilityDataTable>().GetValue(parameters.AbilityID);
    }

    public AbilityData GetAbilityData(string abilityId)
    {
        return FortressDataCache.GetTable<AbilityDataTable>().GetValue(abilityId);
    }

    /// <summary>
    /// Fetches the table from the cache on every access.
    /// </summary>
    public ProjectileDataTable ProjectileDataTable
    {
        get { return FortressDataCache.GetTable<ProjectileDataTable>(); }
    }
    /// <summary>
    /// Reads unit data from the cached table loaded from DataFiles/unitData.json.
    /// </summary>
    UnitData GetUnitData(string unitId)
    {
        return DataTableManager.GetCachedTable<UnitDataTable>("DataFiles/unitData.json").GetValue(unitId);
    }

    /// <summary>
    /// Calls compile only when DEBUG_LOG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    private void DebugLog(string method, object msg)
    {
        Debug.LogFormat("AbilityUtility.{0}: {1}", method, msg);
    }
    /// <summary>
    /// Holds only the subscription from the most recent RepeatedlyTryApplyStatusCondition call;
    /// OnDestroy disposes it.
    /// </summary>
    IDisposable _scRepeatDisposable;

    #endregion Non-Interface Overrides
}
