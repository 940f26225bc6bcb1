/*
 * Moves a battle unit by feeding velocities to an RVO controller. The authoritative side (the
 * local team, or single player with authority) asks the Seeker for paths, picks waypoints and
 * records them through BatchManager. The other side steers toward waypoints delivered through
 * ReceiveWaypoint. Knockback, forced rotation and rotation targets override normal steering. All
 * of this is wired up by InitializationRoutine only once the Actor reports Initialized, and every
 * subscription is tied to `_disposables` so that OnDisable ends them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using System;
using Zenject;
using UniRx;
using Pathfinding.RVO;

[HelpURL("http://arongranberg.com/astar/docs/class_r_v_o_example_agent.php")]
[RequireComponent(typeof(RVOController))]
[RequireComponent(typeof(Seeker))]
[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(Mover))]
[RequireComponent(typeof(Targeter))]
[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(AbilityController))]
public class RVOHeroAgent : MonoBehaviour, IRVOAgent {
	#region Dependencies
	/// <summary>
	/// Created in InitializationRoutine and disposed in OnDisable, so each enable starts with a
	/// fresh set of subscriptions.
	/// </summary>
	private CompositeDisposable _disposables;

	[Inject] private IBattleNavigation BattleNavigation;
	[Inject] private IUpdateManager UpdateManager;
	[Inject] private IThrottledUpdateManager ThrottledUpdateManager;
	[Inject] private IBatchManager BatchManager;
	[Inject] private CurrentMatchParameters CurrentMatchParameters;
	[Inject] private ITimerManager TimerManager;
	[Inject] private ITeamUtility TeamUtility;
	[Inject] private IBattleGameState BattleGameState;
	[Inject] private IBattleState BattleState;

	[Inject(Id = "FromComponent")] private RVOController Controller;
	[Inject(Id = "FromComponent")] private Seeker Seeker;
	[Inject(Id = "FromComponent")] private IEntity Entity;
	[Inject(Id = "FromComponent")] private IMover Mover;
	[Inject(Id = "FromComponent")] private ITargeter Targeter;
	[Inject(Id = "FromComponent")] private IActor Actor;
	[Inject(Id = "FromComponent")] private IAbilityController AbilityController;
	[InjectOptional(Id = "FromComponent")] private EntityTeam Team;
	#endregion
	
	/// <summary>
	/// Base seconds between path requests, reset to 3 once the actor initializes. The real interval
	/// is randomized to 80–120%, so 3 gives 2.4–3.6 s.
	/// </summary>
	[SerializeField] private float _repathRate = 2;
	/// <summary>
	/// Lookahead distance OnPathComplete uses to skip waypoints already passed. It is set to the
	/// larger initial radius for heroes and to 5 for other units.
	/// </summary>
	[SerializeField] private float _moveNextDist = 2;

	/// <summary>
	/// Used both as the controller's maxSpeed and as the steering speed while knockback is on.
	/// </summary>
	public const float kKnockbackSpeed = 20;
	/// <summary>
	/// Compared against squared distances, so 1 means one unit. It also seeds StoppingDistance and
	/// the proximity radius.
	/// </summary>
	private const float kFarEnoughDistSqr = 1;
	/// <summary>
	/// After an instant forced rotation, the smooth turn in the update loops is held off for this
	/// many seconds.
	/// </summary>
	private const float kInstantForcedRotationDuration = 0.5f;

	public void SetEnabled(bool enabled) { this.enabled = enabled; }

	public bool KnockbackOn {
		get {
			return _knockbackOn;
		}
	}

	/// <summary>
	/// Measures XZ distance and ignores walkability. ApplyKnockback uses it to test whether a
	/// destination lies on the graph.
	/// </summary>
	private NNConstraint _nnConstraint;
	private Vector3 _velocity;
	private Vector3 _disposition;
	private float _nextRepath;
	/// <summary>
	/// Destination passed to the Seeker; null means no destination.
	/// </summary>
	private Vector3? _target;
	/// <summary>
	/// Set when SetTarget arrives while a path request is still pending, so OnSendUpdate repaths at
	/// the next chance instead of waiting for `_nextRepath`.
	/// </summary>
	private bool _queuedTarget;
	/// <summary>
	/// Kept claimed so the pooled path is not recycled while `_vectorPath` still refers to its
	/// points.
	/// </summary>
	private Path _path;
	private List<Vector3> _vectorPath;
	private int _currentWaypointIndex;
	private float _originalMaxSpeed;
	/// <summary>
	/// Point the controller steers toward. The sender fills it from the path, while the receiver
	/// gets it from ReceiveWaypoint.
	/// </summary>
	private Vector3? _currentWaypoint;
	/// <summary>
	/// Desired facing; the update loops turn the transform toward it.
	/// </summary>
	private Quaternion _currentRotation;
	private bool _knockbackOn;
	private IGameUnit _rotationTarget;
	private Quaternion? _forcedRotation;
	private float _instantForcedRotationTimer;

	private string _logString = string.Empty;
	private string _fullString = string.Empty;
	
	/// <summary>
	/// False until the actor is confirmed alive and not a structure. Until then, ReceiveWaypoint
	/// and the knockback methods do nothing.
	/// </summary>
	private bool _agentValid;

	public float GetOriginalMaxSpeed() { return _originalMaxSpeed; }

	/// <summary>
	/// Also pushes the value into the controller at once.
	/// </summary>
	public void SetOriginalMaxSpeed(float newMaxSpeed) {
		_originalMaxSpeed = newMaxSpeed;
		Controller.maxSpeed = newMaxSpeed;
	}

	public bool FinishedPathing {
		get { return _vectorPath == null || _vectorPath.Count < 1; }
	}

	/// <summary>
	/// Raised by ApplyKnockback for 0.8 s. While it is set, OnSendUpdate neither repaths nor
	/// advances or records waypoints.
	/// </summary>
	public bool WaypointTransmissionBlocked { get; set; }

	/// <summary>
	/// False while a Seeker request is outstanding; OnPathComplete and the early exit in
	/// RecalculatePath set it back to true.
	/// </summary>
	private bool _canSearchAgain = true;

	#region Interface
	/// <summary>
	/// Targets less than one unit from the current one are ignored. During knockback the target is
	/// only stored, and the periodic repath picks it up later.
	/// </summary>
	public void SetTarget(Vector3 target) {
		if (FarEnoughFromCurrentTarget(target)) {
			_target = target;
			if (!_knockbackOn) {
				if (_canSearchAgain) {
					RecalculatePath();
				}
				else {
					_queuedTarget = true;
				}
			}
        }
	}

	/// <summary>
	/// Passing a null target makes RecalculatePath reset the request flags, unless knockback is on.
	/// </summary>
	public void ClearTarget() {
		_target = null;
		_vectorPath = null;
		if (!_knockbackOn) {
			RecalculatePath();
		}
		// Zero velocity followed by a teleport stops the RVO agent and aligns its simulated
		// position with the transform.
		Controller.Move(Vector3.zero);
		Controller.Teleport(transform.position);
	}

	/// <summary>
	/// Equals 0.25; callers square it, giving 0.0625.
	/// </summary>
	public float StoppingDistance { get { return kFarEnoughDistSqr * 0.25f; } }

	/// <summary>
	/// Ignores height by giving the point this unit's y. Example: a point 0.2 units away gives 0.04
	/// &lt; 0.0625, so this returns true.
	/// </summary>
	public bool CloseEnoughToPointToStop(Vector3 point) {
		return (point.WithY(transform.position.y) - transform.position).sqrMagnitude <
		       StoppingDistance * StoppingDistance;
	}

	/// <summary>
	/// Applies waypoints recorded by the authoritative side. It is skipped in single player and
	/// before validation.
	/// </summary>
	public void ReceiveWaypoint(Vector3? newWaypoint, bool knockbackOn, bool rotationInstant, IGameUnit rotationTarget, Quaternion? forcedRotation) {
		if (this.CurrentMatchParameters.SinglePlayer) {
			return;
		}

		if (!_agentValid) {
			return;
		}

		SetForcedRotation(forcedRotation, rotationInstant);
		SetRotationTarget(rotationTarget, rotationInstant);

		if (newWaypoint.HasValue) {
			_currentWaypoint = newWaypoint.Value;
			// Faces the waypoint only when no live rotation target or forced rotation is given.
			// The 0.01 squared-distance floor (0.1 units) avoids LookRotation on a near-zero
			// vector.
			if (!rotationTarget.IsAlive() && !forcedRotation.HasValue) {
				var directionToWaypoint = (newWaypoint.Value.WithY(0)) - transform.position.WithY(0);
				if (directionToWaypoint.sqrMagnitude > kFarEnoughDistSqr / 100f) {
					_currentRotation = Quaternion.LookRotation(directionToWaypoint);
					if (rotationInstant) {
						transform.rotation = _currentRotation;
					}
				}
			}
		}

		// Reacts only to a change in the flag, so repeated messages with the same state do
		// nothing. Turning knockback on expects `newWaypoint` to hold the destination.
		if (!_knockbackOn && knockbackOn) {
			ApplyKnockback(newWaypoint.Value, kKnockbackSpeed);
		}
		else if (_knockbackOn && !knockbackOn) {
			RemoveKnockback();
		}
	}

	/// <summary>
	/// With a live target, the unit stops in place and faces it. Holders of authority record the
	/// call either way, sending tag 0 when there is no live target.
	/// </summary>
	public void SetRotationTarget(IGameUnit rotationTarget, bool rotationInstant) {
		_forcedRotation = null;
		_rotationTarget = null;
		var rotationTargetTag = 0;

		if (rotationTarget.IsAlive()) {
			_rotationTarget = rotationTarget;
			_currentRotation = Quaternion.LookRotation(rotationTarget.GetPosition().WithY(0) - transform.position.WithY(0));
			ClearTarget();
			_currentWaypoint = transform.position;
			Controller.Teleport(_currentWaypoint.Value);
			Controller.Move(Vector3.zero);
			if (rotationInstant) {
				transform.rotation = _currentRotation;
			}
			// Only Actor targets have a batch index; any other unit is sent as tag 0.
			var rotationTargetAsActor = rotationTarget as Actor;
			if (rotationTargetAsActor.IsAlive()) {
				rotationTargetTag = rotationTargetAsActor.BatchIndex;
			}
		}

		if (Entity.HasAuthority) {
			BatchManager.RecordWaypoint(Actor.BatchIndex, transform.position, _knockbackOn, rotationInstant, rotationTargetTag, null);
		}
	}

	/// <summary>
	/// Stops the unit in place and adopts the given facing. An instant turn also starts the 0.5 s
	/// hold on smooth turning.
	/// </summary>
	public void SetForcedRotation(Quaternion? forcedRotation, bool rotationInstant) {
		_forcedRotation = null;
		_rotationTarget = null;
		if (forcedRotation.HasValue) {
			_forcedRotation = forcedRotation.Value;
			_currentRotation = forcedRotation.Value;
			ClearTarget();
			_currentWaypoint = transform.position;
			Controller.Teleport(_currentWaypoint.Value);
			Controller.Move(Vector3.zero);
			if (rotationInstant) {
				transform.rotation = _currentRotation;
				_instantForcedRotationTimer = kInstantForcedRotationDuration;
			}
		}
		
		if (Entity.HasAuthority) {
			BatchManager.RecordWaypoint(Actor.BatchIndex, transform.position, _knockbackOn, rotationInstant, 0, forcedRotation);
		}
	}

	/// <summary>
	/// Steps the destination back toward the unit, one approximately normalized unit at a time,
	/// until GetNearest returns that same point, meaning it lies on the graph. The step is skipped
	/// when the unit sits on the destination. The z coordinate is then clamped to ±48.
	/// </summary>
	public void ApplyKnockback(Vector3 destination, float speed = kKnockbackSpeed) {
		if (!_agentValid) {
			return;
		}

		WaypointTransmissionBlocked = true;

		if (TimerManager == null) {
			Debug.LogError("ERROR! TimerManager is null!");
			return;
		}

		// Lifts the transmission block after 0.8 s; disabling the component ends the timer through
		// `_disposables`.
		TimerManager.ObserveAfter(0.8f)
					.Subscribe(_ => {
						WaypointTransmissionBlocked = false;
					}).AddTo(_disposables);

		_lastKnockbackDestination = destination;
		var awayFromKnockbackEnd = (transform.position - _lastKnockbackDestination).WithY(0).NormApprox_XZ();
		if (awayFromKnockbackEnd.sqrMagnitude > 0.5f) {
			while (AstarPath.active.GetNearest(_lastKnockbackDestination, _nnConstraint).clampedPosition.WithY(_lastKnockbackDestination.y) != _lastKnockbackDestination) {
				_lastKnockbackDestination += awayFromKnockbackEnd;
			}
		}
		_lastKnockbackDestination = _lastKnockbackDestination.WithZ(Mathf.Clamp(_lastKnockbackDestination.z, -48f, 48f));
		Mover.ClearMoveGoal();
		// Runs before `_knockbackOn` is set, so a fresh knockback still clears the target and
		// request flags.
		ClearTarget();
		_currentWaypoint = _lastKnockbackDestination;
		_knockbackOn = true;
		Controller.maxSpeed = speed;
		Mover.SetMoveGoal(_lastKnockbackDestination);

		if (Entity.HasAuthority) {
			BatchManager.RecordWaypoint(Actor.BatchIndex, _lastKnockbackDestination, true, false, 0, null);
		}
	}

	/// <summary>
	/// Ends knockback by snapping to the adjusted destination and restoring the stored speed.
	/// </summary>
	public void RemoveKnockback() {
		if (!_agentValid) {
			return;
		}
		_knockbackOn = false;
		Controller.maxSpeed = _originalMaxSpeed;
		Controller.Move(Vector3.zero);
		Controller.Teleport(_lastKnockbackDestination);
		Mover.ClearMoveGoal();
		ClearTarget();

		if (Entity.HasAuthority) {
			BatchManager.RecordWaypoint(Actor.BatchIndex, null, false, false, 0, null);
		}
	}

	/// <summary>
	/// Like RemoveKnockback, but the unit stays where it is instead of teleporting.
	/// </summary>
	public void CancelKnockback() {
		if (!_agentValid) {
			return;
		}
		_knockbackOn = false;
		Controller.maxSpeed = _originalMaxSpeed;
		Controller.Move(Vector3.zero);
		Mover.ClearMoveGoal();
		ClearTarget();

		if (Entity.HasAuthority) {
			BatchManager.RecordWaypoint(Actor.BatchIndex, null, false, false, 0, null);
		}
	}
	#endregion
	
	#region Runtime
	#region Monobehaviour
	/// <summary>
	/// Every enable reruns the full setup.
	/// </summary>
	private void OnEnable() {
		StartCoroutine(InitializationRoutine());
	}

	private IEnumerator InitializationRoutine() {
		yield return null; //Once for dependency injection
		_disposables = new CompositeDisposable();

		WaypointTransmissionBlocked = false;
		_originalMaxSpeed = Controller.maxSpeed;
		_currentWaypoint = null;
		_currentRotation = transform.rotation;
		_knockbackOn = false;
		_rotationTarget = null;
		_forcedRotation = null;
		_instantForcedRotationTimer = 0;
		_lastKnockbackDestination = transform.position;

		_nnConstraint = new NNConstraint { distanceXZ = true, constrainWalkability = false };

		_velocity = Vector3.zero;
		_disposition = Vector3.zero;
		
		_agentValid = false;
		Actor actor = transform.GetComponent<Actor>();
		// Only living non-structure actors move.
		if (actor.IsAlive() && actor.UnitData.unitType != UnitType.Structure) {
			_agentValid = true;
		}

		if (_agentValid) {
			this.UpdateManager.WhenAsObservable(() => actor.Initialized).Subscribe(_ => {
				// Proximity radius of one unit; heroes get a 0.1 s pad, other units 0.5 s.
				_proxTimer = 0;
				_proxDistance = kFarEnoughDistSqr;
				_proxDistanceSquared = kFarEnoughDistSqr;
				_proxTimePad = actor.UnitData.unitType == UnitType.Hero ? 0.1f : 0.5f;
				_repathRate = 3f;
				if (actor.UnitData.unitType == UnitType.Hero) {
					_moveNextDist = Mathf.Max(actor.ColliderRadius_Initial, actor.RVOControllerRadius_Initial) * kFarEnoughDistSqr;
				}
				else {
					_moveNextDist = 5;
				}

				// Because && binds tighter than ||, this reads as (own team is local) or (single
				// player with authority).
				if (Team != null && Team.Team == BattleGameState.LocalTeam || CurrentMatchParameters.SinglePlayer && Entity.HasAuthority) {
					HostAuthoritativeInit(actor);
				}
				else {
					// Receivers follow recorded waypoints. If the opponent disconnects, the
					// receive loop is disposed and this side starts sending.
					var receiveUpdate = this.UpdateManager.UpdateAsObservable()
						.Subscribe(_ => OnReceiveUpdate()).AddTo(_disposables);
					
					this.BattleGameState.ObserveOpponentDisconnected()
						.Subscribe(_ => {
							receiveUpdate.Dispose();
							HostAuthoritativeInit(actor);
						}).AddTo(_disposables);
				}
				
				this.ThrottledUpdateManager.UpdateAsObservable(5)
					.Subscribe(_ => OnThrottledUpdate()).AddTo(_disposables);

				// With no target yet this always passes the distance check; the unit is already at
				// the point, so RecalculatePath just resets the path state.
				SetTarget(transform.position);
			}).AddTo(_disposables);
		}
	}

	/// <summary>
	/// Starts the per-frame send loop. A death during knockback ends the knockback through
	/// RemoveKnockback.
	/// </summary>
	private void HostAuthoritativeInit(Actor actor) {
		this.UpdateManager.UpdateAsObservable()
			.Subscribe(_ => OnSendUpdate()).AddTo(_disposables);
		
		actor.GetOnDiedObservable().Subscribe(_ => {
			if (_knockbackOn) {
				RemoveKnockback();
			}
		}).AddTo(_disposables);
	}

	/// <summary>
	/// Compiled only when DEBUG_SHOW_PATH_LOG is defined. It prints only when the message changes,
	/// together with the accumulated history.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_SHOW_PATH_LOG")]
	private void Log(string c) {
		if (c != _logString) {
			_logString = c;
			_fullString += c + "\n";
			Debug.Log(c + "\n======\n" + _fullString);
		}
	}

	/// <summary>
	/// Refreshes the facing from a forced rotation first, otherwise from a live rotation target.
	/// Without either, the facing set by movement stands.
	/// </summary>
	private void OnThrottledUpdate() {
		if (_forcedRotation.HasValue) {
			_currentRotation = _forcedRotation.Value;
		}
		else if (_rotationTarget.IsAlive()) {
			_currentRotation = Quaternion.LookRotation(_rotationTarget.GetPosition().WithY(0) - transform.position.WithY(0));
		}
	}

	private void OnReceiveUpdate() {
		if (_instantForcedRotationTimer > 0) {
			_instantForcedRotationTimer -= Time.deltaTime;
		}
		// Skips turning during the instant-rotation hold and during knockback. It turns only when
		// more than 2° off, at up to 360° per second.
		if (_instantForcedRotationTimer < 0.0001f && !_knockbackOn) {
			if (Mathf.Abs(Mathf.DeltaAngle(transform.rotation.eulerAngles.y, _currentRotation.eulerAngles.y)) > 2) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, _currentRotation, 360 * Time.deltaTime);
			}
		}

		// Arrival fallback: after lingering within the proximity radius for radius / maxSpeed +
		// pad seconds, the unit snaps to the waypoint. Example: a hero at speed 5 snaps after 1/5
		// + 0.1 = 0.3 s. The maxSpeed check guards the division.
		if (_currentWaypoint.HasValue &&
		    (transform.position.WithY(0) - _currentWaypoint.Value.WithY(0)).sqrMagnitude <= _proxDistanceSquared &&
		    Controller.maxSpeed > 0.001f) {
			_proxTimer += Time.deltaTime;
			if (_proxTimer >= _proxDistance / Controller.maxSpeed + _proxTimePad) {
				Controller.Move(Vector3.zero);
				Controller.Teleport(_currentWaypoint.Value);
				_currentWaypoint = null;
				_proxTimer = 0;
			}
		}
		else {
			_proxTimer = 0;
		}

		// Knockback moves both the controller and the transform directly.
		if (_knockbackOn) {
			if (!_currentWaypoint.HasValue) {
				return;
			}
			CalculateVelocityAtWaypoint(_currentWaypoint.Value, kKnockbackSpeed);
			if (_velocity == Vector3.zero) {
				Controller.Move(Vector3.zero);
				Controller.Teleport(_currentWaypoint.Value);
				_currentWaypoint = null;
			}
			Controller.Move(_velocity);
			transform.position = transform.position + _velocity * Time.deltaTime;
		}
		else {
			if (!_currentWaypoint.HasValue) {
				Controller.Move(Vector3.zero);
				Controller.Teleport(transform.position);
				return;
			}
			CalculateVelocityAtWaypoint(_currentWaypoint.Value, Controller.maxSpeed);
			if (_velocity == Vector3.zero) {
				Controller.Move(Vector3.zero);
				Controller.Teleport(_currentWaypoint.Value);
				_currentWaypoint = null;
				return;
			}

			// Heroes steer even when Mover disallows movement.
			if (Mover.AllowMovement || Targeter.GameUnit.UnitType == UnitType.Hero) {
				Controller.Move(_velocity);
			}
		}
	}

	/// <summary>
	/// Same turning, arrival and knockback handling as OnReceiveUpdate, plus path requests and
	/// waypoint recording.
	/// </summary>
	private void OnSendUpdate() {
		if (_instantForcedRotationTimer > 0) {
			_instantForcedRotationTimer -= Time.deltaTime;
		}
		if (_instantForcedRotationTimer < 0.0001f && !_knockbackOn) {
			if (Mathf.Abs(Mathf.DeltaAngle(transform.rotation.eulerAngles.y, _currentRotation.eulerAngles.y)) > 2) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, _currentRotation, 360 * Time.deltaTime);
			}
		}

		if (_currentWaypoint.HasValue &&
		    (transform.position.WithY(0) - _currentWaypoint.Value.WithY(0)).sqrMagnitude <= _proxDistanceSquared &&
		    Controller.maxSpeed > 0.001f) {
			_proxTimer += Time.deltaTime;
			if (_proxTimer >= _proxDistance / Controller.maxSpeed + _proxTimePad) {
				Controller.Move(Vector3.zero);
				Controller.Teleport(_currentWaypoint.Value);
				_currentWaypoint = null;
				_proxTimer = 0;
			}
		}
		else {
			_proxTimer = 0;
		}

		if (_knockbackOn) {
			if (!_currentWaypoint.HasValue) {
				return;
			}
			CalculateVelocityAtWaypoint(_currentWaypoint.Value, kKnockbackSpeed);
			if (_velocity == Vector3.zero) {
				Controller.Move(Vector3.zero);
				Controller.Teleport(_currentWaypoint.Value);
				_currentWaypoint = null;
			}
			Controller.Move(_velocity);
			transform.position = transform.position + _velocity * Time.deltaTime;
		}
		else {
			// Snapshot of the waypoint from before this frame, used to detect a change.
			var desiredWaypoint = _currentWaypoint.HasValue ? new Vector3(_currentWaypoint.Value.x, _currentWaypoint.Value.y, _currentWaypoint.Value.z) : new Vector3?();

			if (_canSearchAgain) {
				if (_queuedTarget || Time.time > _nextRepath) {
					if (!WaypointTransmissionBlocked) RecalculatePath();
				}
			}

			if (!WaypointTransmissionBlocked) {
				_currentWaypointIndex = CalculateNextWaypointIndex();
				if (_vectorPath != null && _currentWaypointIndex >= 0 && _currentWaypointIndex < _vectorPath.Count) {
					_currentWaypoint = _vectorPath[_currentWaypointIndex].WithY( transform.position.y );
				}

				// Records a waypoint when one appears or moves by at least 0.25 units (squared
				// 1/16). Movement facing then replaces any rotation override.
				if ((!desiredWaypoint.HasValue && _currentWaypoint.HasValue) ||
					(desiredWaypoint.HasValue && _currentWaypoint.HasValue && (desiredWaypoint.Value - _currentWaypoint.Value).WithY(0).sqrMagnitude >= kFarEnoughDistSqr / 16f)) {
					_forcedRotation = null;
					_rotationTarget = null;
					var directionToWaypoint = (_currentWaypoint.Value.WithY(0)) - transform.position.WithY(0);
					// A zero direction keeps the current rotation rather than calling LookRotation
					// on it.
					if (directionToWaypoint == Vector3.zero) {
						_currentRotation = transform.rotation;
					}
					else {
						_currentRotation = Quaternion.LookRotation(directionToWaypoint);
					}
					BatchManager.RecordWaypoint(Actor.BatchIndex, _currentWaypoint, _knockbackOn, false, 0, null);
				}
			}
		        
			if (!_currentWaypoint.HasValue) {
				Controller.Move(Vector3.zero);
				Controller.Teleport(transform.position);
				return;
			}
			CalculateVelocityAtWaypoint(_currentWaypoint.Value, Controller.maxSpeed);
			if (_velocity == Vector3.zero) {
				Controller.Move(Vector3.zero);
				Controller.Teleport(_currentWaypoint.Value);
				_currentWaypoint = null;
				return;
			}
			// Unlike the receiver, heroes do not move here without Mover's permission.
			if (Mover.AllowMovement) {
				Controller.Move(_velocity);
			}
		}
	}

	private void OnDisable() {
		if (_disposables != null) {
			_disposables.Dispose();
			_disposables = null;
		}
	}

	private float _proxTimer;
	private float _proxDistance;
	private float _proxDistanceSquared;
	private float _proxTimePad;

	/// <summary>
	/// Draws the path: white for the current waypoint, pink when it is also the last, magenta for
	/// the last, cyan for passed points and yellow for upcoming ones.
	/// </summary>
	private void OnDrawGizmos() {
		if (_vectorPath == null || _vectorPath.Count == 0) {
			return;
		}
		var oldColor = Gizmos.color;

		for (var i = 0; i < _vectorPath.Count; i++) {
			Gizmos.color = Functional.Evaluate<Color>(() => {
				if (i == _currentWaypointIndex && i == _vectorPath.Count - 1) {
					return new Color(1f, .5f, 1f, 1);
				}
				if (i == _currentWaypointIndex) {
					return Color.white;
				}
				if (i == _vectorPath.Count - 1) {
					return Color.magenta;
				}
				if (i < _currentWaypointIndex) {
					return Color.cyan;
				}
				return Color.yellow;
			});
			Gizmos.color = Gizmos.color.WithA(.75f);
			var point2 = Gizmos.color == Color.magenta ? _vectorPath[i].ShiftY(1) : _vectorPath[i];
			Gizmos.DrawCube(point2, Vector3.one * kFarEnoughDistSqr);
		}

		Gizmos.color = oldColor;
	}
	#endregion

	/// <summary>
	/// Adjusted knockback destination; RemoveKnockback teleports the unit here.
	/// </summary>
	private Vector3 _lastKnockbackDestination;
	
	/// <summary>
	/// The forced variant paths to the opponent's core with a one-second repath delay. Otherwise, a
	/// missing target or one already reached clears the path and allows searching again. Without a
	/// team, tags are -1, which sets every bit of the mask.
	/// </summary>
	private void RecalculatePath(bool forced = false) {
		// No new path requests once the match is ending.
		if (BattleGameState.MatchWillEnd) {
			return;
		}
		if (forced) {
			_target = BattleState.CoreForTeam(BattleGameState.OpponentTeam).GetPosition();
			_canSearchAgain = false;
			_queuedTarget = false;
			_nextRepath = Time.time + 1;
			var traversableTags = Team == null ? -1 : BattleNavigation.GetTraversableTags(Team.Team);
			Seeker.StartPathWithTags(transform.position, _target.Value, OnPathComplete, traversableTags );
		}
		else {
			if (!_target.HasValue || CloseEnoughToPointToStop(_target.Value)) {
				_vectorPath = null;
				_target = null;
				_queuedTarget = false;
				_canSearchAgain = true;
				return;
			}

			_canSearchAgain = false;
			_queuedTarget = false;
			_nextRepath = Time.time + UnityEngine.Random.Range(_repathRate * 0.8f, _repathRate * 1.2f);

			var traversableTags = Team == null ? -1 : BattleNavigation.GetTraversableTags(Team.Team);
			Seeker.StartPathWithTags(transform.position, _target.Value, OnPathComplete, traversableTags );
		}
	}

	/// <summary>
	/// Releases the previous path before claiming the new one. On error, index -1 and a null path
	/// mean no waypoint is taken.
	/// </summary>
	private void OnPathComplete( Path basePath ) {
		var p = basePath as ABPath;
		_canSearchAgain = true;

		if (_path != null) _path.Release(this, false);
		_path = p;
		p.Claim(this);

		if (p.error)
		{
			_currentWaypointIndex = -1;
			_vectorPath = null;
			return;
		}

		// The unit may have moved from the path's start while the path was computed. The loop
		// samples points start + dir × distance for distance = 0, increment, … while distance² ≤
		// |dir|². For each sample it advances the index past waypoints closer than
		// `_moveNextDist`, stopping at the last index. Example: a lookahead of 2 with the unit 3
		// units from the start samples distances 0 and 2.
		var minusWaypointDir = p.originalStartPoint;
		var dir = transform.position - minusWaypointDir;
		minusWaypointDir.y = transform.position.y;

		_currentWaypointIndex = 0;
		_vectorPath = p.vectorPath;

		Vector3 currentWaypoint;
		float nextWaypointDistance = _moveNextDist;
		var distance = 0f;
		var increment = Mathf.Max(0.1f, nextWaypointDistance);
        
		while (distance*distance <= dir.sqrMagnitude) {
			// Decrementing here lets the do-loop re-read the same index first.
			_currentWaypointIndex--;
			var nextPoint = minusWaypointDir + (dir * distance);
			
			do {
				_currentWaypointIndex++;
				currentWaypoint = _vectorPath[_currentWaypointIndex];
				currentWaypoint.y = nextPoint.y;
			} while ((nextPoint - currentWaypoint).sqrMagnitude < nextWaypointDistance * nextWaypointDistance && _currentWaypointIndex < _vectorPath.Count-1);
			
			distance += increment;
			
		}
	}

	/// <summary>
	/// Returns the first waypoint from the current index onward that is not yet reached. If every
	/// remaining one is reached, it keeps the current index.
	/// </summary>
	private int CalculateNextWaypointIndex() {
		if (_vectorPath == null || _vectorPath.Count == 0) {
			return -1;
		}
		for (var i = _currentWaypointIndex; i < _vectorPath.Count; i++) {
			if (!CloseEnoughToPointToStop(_vectorPath[i])) {
				return i;
			}
		}
		return _currentWaypointIndex;
	}

	/// <summary>
	/// Sets velocity toward the waypoint on the XZ plane. It is zeroed when within Mover's stopping
	/// distance, when slower than 0.1 units/s, or when this frame's step would overshoot. Example:
	/// speed 5 at dt 0.02 moves 0.1, so a waypoint 0.08 away gives 0.01 &gt; 0.0064 and zero
	/// velocity, and callers then snap to it.
	/// </summary>
	private void CalculateVelocityAtWaypoint(Vector3 waypoint, float speed) {
		if (CloseEnoughToPointToStop(waypoint)) {
			_currentWaypoint = transform.position;
			_velocity = Vector3.zero;
		}
		_disposition = (waypoint - transform.position).WithY(0);
		_velocity = _disposition.NormApprox_XZ() * speed;
		var dispSqrMag = _disposition.sqrMagnitude;
		if (dispSqrMag < Mover.StoppingDistance * Mover.StoppingDistance || _velocity.sqrMagnitude < 0.01f || (_velocity * Time.deltaTime).sqrMagnitude > dispSqrMag) {
			_velocity = Vector3.zero;
		}
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Compares full 3D distance, height included, against one unit.
	/// </summary>
	private bool FarEnoughFromCurrentTarget(Vector3 newTarget) {
		return !_target.HasValue || ((_target.Value - newTarget).sqrMagnitude >= kFarEnoughDistSqr);
	}
	#endregion
}

/// <summary>
/// The tag mask stays on the Seeker and also applies to its later requests.
/// </summary>
public static class SeekerExtensionMethods {
	public static Path StartPathWithTags(this Seeker @this, Vector3 start, Vector3 end, int traversableTags) {
		@this.traversableTags = traversableTags;
		return @this.StartPath(start, end);
	}
    
	public static Path StartPathWithTags(this Seeker @this, Vector3 start, Vector3 end, OnPathDelegate callback, int traversableTags) {
		@this.traversableTags = traversableTags;
		return @this.StartPath(start, end, callback);
	}
    
	public static Path StartPathWithTags (this Seeker @this, Vector3 start, Vector3 end, OnPathDelegate callback, int graphMask, int traversableTags) {
		@this.traversableTags = traversableTags;
		return @this.StartPath (start, end, callback, graphMask);
	}
    
	public static Path StartPathWithTags(this Seeker @this, Path p, int traversableTags, OnPathDelegate callback = null, int graphMask = -1) {
		@this.traversableTags = traversableTags;
		return @this.StartPath(p, callback, graphMask);
	}
}
