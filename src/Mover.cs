/*
 * Steers an entity's agent toward either a fixed position or a target unit, and supplies its
 * position, velocity and facing for transform sync. The two goals exclude each other: setting one
 * clears the other and turns on unit avoidance. TryMove is the step that does the work. It checks
 * whether movement is allowed and turns the goal into a point; for a unit, that point is the
 * targeter's attack position unless the unit is already in range. It hands the point to the agent
 * and fires the move event when the transform has shifted since the last check. The entity's
 * initialize and despawn callbacks reset the cached points and goals.
 */
using System;
using UnityEngine;
using Pathfinding.RVO;
using Zenject;
using UniRx;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(RVOHeroAgent), typeof(RVOController))]
[RequireComponent(typeof(UnitAvoidance))]
public class Mover : MonoBehaviour, IMover, IEntityTransformSyncDataSource
{
    private IGameUnit _moveTarget;
    private Vector3? _movePosition;
    /// <summary>
    /// True after a TryMove that produced a goal; this makes the facing snap happen only on the
    /// first step of a new movement.
    /// </summary>
    private bool _hasBeenMoving;
    /// <summary>
    /// Transform position at the last UpdateMoveCheck, compared against the current position to
    /// detect real movement.
    /// </summary>
    private Vector3 _prevPosition;

    [Inject(Id = "FromComponent")] public IRVOAgent Agent { get; private set; }
    [Inject(Id = "FromComponent")] public RVOController RVOController { get; private set; }
    [InjectOptional(Id = "FromComponent")] private ITargeter Targeter;
    [InjectOptional(Id = "FromComponent")] private IAbilityController AbilityController;
    [Inject(Id = "FromComponent")] private IEntity Entity;
    [Inject(Id = "FromComponent")] private IUnitAvoidance UnitAvoidance;

    public IObservable<Unit> ObserveMove()
    {
        // Wraps the private event, so subscribers get a Unit each time UpdateMoveCheck sees the
        // position change.
        return Observable.FromEvent(e => _onMove += e, e => _onMove -= e);
    }
    private event Action _onMove;

    public IGameUnit MoveTarget
    {
        get
        {
            return _moveTarget;
        }
        set
        {
            // Assigning a target discards any position goal.
            _movePosition = null;
            _moveTarget = value;
            UpdateAvoidance();
        }
    }

    public float MaxSpeed
    {
        get { return RVOController.maxSpeed; }
        set { RVOController.maxSpeed = value; }
    }

    public float StoppingDistance
    {
        get { return this.Agent.StoppingDistance; }
    }

    public Vector3? MovePosition
    {
        get
        {
            return _movePosition;
        }
        set
        {
            _movePosition = value;
            _moveTarget = null;
            UpdateAvoidance();
        }
    }

    public void SetMoveGoal(Vector3? moveGoal)
    {
        if (moveGoal.HasValue)
        {
            // A null goal is ignored and does not clear the current goal; ClearMoveGoal does that.
            this.MovePosition = moveGoal.Value;
        }
    }

    public void SetMoveGoal(IGameUnit moveGoal)
    {
        this.MoveTarget = moveGoal;
    }

    public void ClearMoveGoal()
    {
        MovePosition = null;
        MoveTarget = null;
    }

    private bool _allowMovement = true;

    public bool AllowMovement
    {
        get
        {
            return _allowMovement;
        }
        set
        {
            // Only a change to false stops the agent; setting it to true does not restart movement
            // until the next TryMove.
            if (_allowMovement == value)
            {
                return;
            }
            _allowMovement = value;
            if (!_allowMovement)
            {
                Stop();
            }
        }
    }
    
    private bool CanMove()
    {
        // Movement is blocked while either the ability controller or the RVO controller is using
        // an ability; a missing optional ability controller counts as not using one.
        return AllowMovement
            && (AbilityController == null || !AbilityController.UsingAbility)
            && (RVOController == null || !RVOController.UsingAbility);
    }

    /// <summary>
    /// Points resolved from the position goal and the target goal during one TryMove; both are
    /// reset at the start of each call.
    /// </summary>
    private Vector3? _mp = null;
    private Vector3? _mtp = null;
    
    public bool TryMove()
    {
        if (!CanMove())
        {
            this.Stop();
            this.UpdateMoveCheck();
            _hasBeenMoving = false;
            return false;
        }
        _mp = null;
        _mtp = null;

        if (MoveTarget != null)
        {
            // Dropping a dead target also leaves MovePosition null, so the final else branch below
            // clears the agent.
            if (MoveTarget.IsDead)
            {
                MoveTarget = null;
                this.Agent.ClearTarget();
            }
            else
            {
                _mtp = MoveTarget.GetPosition();
                if (Targeter != null)
                {
                    // Inside attack range there is nothing to approach, so the point is cleared
                    // and the agent stops; otherwise the targeter picks where to stand, not the
                    // target's own position.
                    if (Targeter.IsWithinAttackRange(MoveTarget))
                    {
                        _mtp = null;
                    }
                    else
                    {
                        _mtp = Targeter.AttackPositionForTarget(MoveTarget);
                    }
                }
            }
        }
        if (this.MovePosition.HasValue)
        {
            // Arriving at the point uses up the goal, so later calls stop the agent.
            if (Agent.CloseEnoughToPointToStop(this.MovePosition.Value))
            {
                _mp = null;
                MovePosition = null;
                this.Agent.ClearTarget();
            }
            else
            {
                _mp = this.MovePosition.Value;
            }
        }
        // At most one of the two points is set, because the goals exclude each other.
        if (_mp != null)
        {
            this.Agent.SetTarget(_mp.Value);
            this.UpdateMoveCheck();
            // On the first step of a move, the hero turns at once to face the goal on the
            // horizontal plane.
            if (!_hasBeenMoving)
            {
                (Agent as RVOHeroAgent).SetForcedRotation(Quaternion.LookRotation((_mp.Value - this.transform.position).WithY(0f)), false);
            }
            _hasBeenMoving = true;
            return true;
        }
        else if (_mtp != null)
        {
            this.Agent.SetTarget(_mtp.Value);
            this.UpdateMoveCheck();
            if (!_hasBeenMoving)
            {
                (Agent as RVOHeroAgent).SetForcedRotation(Quaternion.LookRotation((_mtp.Value - this.transform.position).WithY(0f)), false);
            }
            _hasBeenMoving = true;
            return true;
        }
        else
        {
            this.Agent.ClearTarget();
            this.UpdateMoveCheck();
            _hasBeenMoving = false;
            return false;
        }
    }

    public void Stop()
    {
        this.Agent.ClearTarget();
    }

    /// <summary>
    /// The sync setters are empty: this source only supplies values and ignores any values written
    /// to it.
    /// </summary>
    float IEntityTransformSyncDataSource.PositionX
    {
        get { return transform.position.x; }
        set { }
    }

    float IEntityTransformSyncDataSource.PositionZ
    {
        get { return transform.position.z; }
        set { }
    }

    float IEntityTransformSyncDataSource.VelocityX
    {
        get { return RVOController.velocity.x; }
        set { }
    }

    float IEntityTransformSyncDataSource.VelocityZ
    {
        get { return RVOController.velocity.z; }
        set { }
    }

    float IEntityTransformSyncDataSource.Rotation
    {
        get { return transform.rotation.eulerAngles.y; }
        set { }
    }

    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    private void Initialize(object parameters)
    {
        // Seeding _prevPosition keeps the spawn placement from being reported as a move.
        _prevPosition = transform.position;
        _mp = null;
        _mtp = null;
    }

    private void Despawn()
    {
        ClearMoveGoal();
        // Writes the field directly, so despawn does not call Stop through the setter, and the
        // reused entity starts able to move.
        _allowMovement = true;
    }

    private void UpdateAvoidance()
    {
		UnitAvoidance.AvoidOthers = true;
	}

    private void UpdateMoveCheck()
    {
        // Fires only when the position differs from the last check, then records the new position.
        if (transform.position != _prevPosition)
        {
            Functional.SafeEvaluate(_onMove);
        }
        _prevPosition = transform.position;
    }
}
