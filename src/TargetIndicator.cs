/*
 * Places an indicator on the current goal, either a fixed point or a living unit, and switches it
 * among four visual states and Hidden. The choice depends on whether the goal is a unit and how
 * far it lies from the targeter. SetTargeter, SetRange and the SetTarget overloads only store
 * values; LateUpdate reads them every frame and drives the CurrentState setter. The setter calls
 * EnterState, which shows and hides sub-states on TargetIndicatorState objects, some after timers.
 * Pending timers live in one shared CompositeDisposable, which is replaced on every transition so
 * callbacks from an older state cannot fire.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Zenject;

public class TargetIndicator : MonoBehaviour, ITargetIndicator
{
	public const float kIntroDuration = 0.2f;
	public const float kOutroDuration = 0.2f;
	/// <summary>
	/// Compared as a squared distance, so the threshold is 9 in world units squared.
	/// </summary>
	public const float kHideDistance = 3f;

	/// <summary>
	/// Last frame's goal; LateUpdate compares against it to set newPosition, which the CurrentState
	/// setter and HideImmediate clear again.
	/// </summary>
	Vector3? oldGoal;
	bool newPosition;
	bool _inHideDistance;

	#region Inject
	[Inject] ITimerManager TimerManager;
	#endregion

	#region State Objects
	enum State
	{
		TargetInRange,
		TargetNotInRange,
		NoTargetInRange,
		NoTargetNotInRange,
		Hidden
	}

	[SerializeField] State _currentState;
	Dictionary<State, TargetIndicatorState> _stateObjects;
	/// <summary>
	/// Built lazily from the serialized fields. Hidden maps to null, so any lookup for Hidden finds
	/// no object to show or hide.
	/// </summary>
	Dictionary<State, TargetIndicatorState> StateObjects
	{
		get
		{
			if (_stateObjects == null)
			{
				_stateObjects = new Dictionary<State, TargetIndicatorState>
				{
					{State.TargetInRange, _TargetInRange},
					{State.TargetNotInRange, _TargetNotInRange},
					{State.NoTargetInRange, _NoTargetInRange},
					{State.NoTargetNotInRange, _NoTargetNotInRange},
					{State.Hidden, null}
				};
			}
			return _stateObjects;
		}
	}
	#endregion

	#region IMonoBehaviour
	void Start()
	{
		// Every state object starts fully hidden. If the serialized state is already Hidden, the
		// assignment below returns early; otherwise it runs a hide transition from that state.
		StateObjects.Where(kvp => kvp.Value != null).ForEach(kvp => kvp.Value.HideStates());
		CurrentState = State.Hidden;
	}

	void LateUpdate()
	{
		Vector3? goal = GoalPosition;

		// A change counts when the goal appears, disappears or moves.
		if (oldGoal.HasValue != goal.HasValue || (oldGoal.HasValue && oldGoal.Value != goal.Value))
		{
			newPosition = true;
		}
		oldGoal = goal;

		if (!goal.HasValue)
		{
			if (CurrentState != State.Hidden)
				CurrentState = State.Hidden;

			return;
		}
		transform.position = goal.Value;

		// Without a targeter the indicator still follows the goal, but its state is left as it
		// was.
		if (_targeter != null)
		{
			float dist = Vector3.SqrMagnitude (_targeter.GetPosition() - goal.Value);

			// Example: the targeter is 2 units from the goal, so the squared distance is 4, which
			// is at most 9, and the indicator is in hide distance.
			_inHideDistance = dist <= kHideDistance * kHideDistance;

			// The cast to Component makes == use Unity's null check, so a destroyed unit counts as
			// no unit target.
			if ((_targetHealth as Component) != null && _targeter.IsWithinAttackRange(_targetHealth))
			{
				CurrentState = State.TargetInRange;
			}
			else if (dist <= _sqrRange)
			{
				// A unit target that is inside the stored range but outside attack range falls
				// through here and keeps its current state.
				if ((_targetHealth as Component) == null)
				{
					if (_inHideDistance)
					{
						if (newPosition)
						{
							// A goal that has just moved to within hide distance is hidden at
							// once, with no disappear animation; an unchanged goal fades out
							// through EnterState instead.
							HideImmediate ();
						}
						else
						{
							CurrentState = State.Hidden;
						}
					}
					else
					{
						CurrentState = State.NoTargetInRange;
					}
				}
			}
			else if ((_targetHealth as Component) == null)
			{
				if (_inHideDistance)
				{
					if (newPosition)
					{
						HideImmediate ();
					}
					else
					{
						CurrentState = State.Hidden;
					}
				}
				else
				{
					CurrentState = State.NoTargetNotInRange;
				}
			}
			else
			{
				CurrentState = State.TargetNotInRange;
			}
		}
	}
	#endregion

	#region ITargetIndicator
	ITargeter _targeter;
	public void SetTargeter(ITargeter targeter)
	{
		_targeter = targeter;
	}

	float _sqrRange;
	public void SetRange(float range)
	{
		// Stored squared so it compares directly with squared distances; for example, a range of 5
		// becomes 25.
		_sqrRange = Mathf.Pow(range, 2f);
	}

	Vector3? _targetPosition;
	IGameUnit _targetHealth;
	public void SetTarget(Vector3 target)
	{
		// Setting the same point again keeps the original set time.
		if (_targetPosition.HasValue && _targetPosition.Value == target)
		{
			return;
		}
		_targetPosition = target;
		// A point target replaces any unit target.
		_targetHealth = null;
		_targetSetTime = Time.time;
	}
	public void SetTarget(IGameUnit target)
	{
		if (_targetHealth == target)
		{
			return;
		}
		_targetPosition = null;
		_targetHealth = target;
		_targetSetTime = Time.time;
	}

	/// <summary>
	/// Clearing both fields makes GoalPosition null, so the next LateUpdate hides the indicator.
	/// </summary>
	public void ClearTarget()
	{
		_targetPosition = null;
		_targetHealth = null;
	}
	#endregion

	#region State Machine
	/// <summary>
	/// A point target wins over a unit target; a destroyed unit yields null.
	/// </summary>
	Vector3? GoalPosition
	{
		get
		{
			if (_targetPosition != null)
			{
				return _targetPosition.Value;
			}

			if ((_targetHealth as Component) != null)
			{
				return _targetHealth.GetPosition();
			}

			return null;
		}
	}

	State _state;

	State CurrentState
	{
		get
		{
			return _currentState;
		}
		set
		{
			// Repeating the same state is ignored unless the goal moved, in which case the
			// transition and its appear animation play again.
			if (_currentState == value && !newPosition)
				return;

			// The two unit-target states only record the new state and never replay an animation,
			// even after the goal moves.
			if ((_currentState == State.TargetInRange && value == State.TargetInRange) || (_currentState == State.TargetNotInRange && value == State.TargetNotInRange))
			{
				_currentState = value;
				newPosition = false;
				return;
			}

			EnterState(_currentState, value);
			_currentState = value;
			newPosition = false;
		}
	}

	float TimeSinceTargetSet
	{
		get
		{
			return Time.time - _targetSetTime;
		}
	}

	float _targetSetTime;

	void EnterState(State from, State to)
	{
		// Cancels timers still pending from the previous transition before any new ones are
		// scheduled.
		_disposables.Clear();
		_disposables = new CompositeDisposable();

		if (to == State.Hidden)
		{
			// Hiding plays the disappear sub-state on the old state object, turns off Active after
			// 0.04 s and clears everything after 0.2 s.
			TargetIndicatorState stateObject = StateObjects.TryGetValue(from, null);
			if (stateObject != null)
			{
				stateObject.HideState((int)TargetState.Appear);
				stateObject.ShowState((int)TargetState.Disappear);
				TimerManager.ObserveAfter(0.04f).Subscribe (() => 
				{
					stateObject.HideState((int)TargetState.Active);
				}).AddTo (_disposables);
				TimerManager.ObserveAfter (0.2f).Subscribe (() => 
				{
					stateObject.HideStates();
				}).AddTo (_disposables);
			}
		}
		else if (to == State.TargetNotInRange && from == State.TargetInRange)
		{
			// Going from in attack range to out of range switches straight to Active and skips the
			// appear step.
			StateObjects.Where(kvp => kvp.Value != null).Where(kvp => kvp.Key != to).ForEach(kvp => kvp.Value.HideStates());
			TargetIndicatorState fromState = StateObjects.TryGetValue(from, null);
			if (fromState != null)
			{
				fromState.HideStates();
			}
			TargetIndicatorState stateObject = StateObjects.TryGetValue(to, null);
			if (stateObject != null)
			{
				stateObject.ShowState((int)TargetState.Active);
			}
		}
		else
		{
			StateObjects.Where(kvp => kvp.Value != null).Where(kvp => kvp.Key != to).ForEach(kvp => kvp.Value.HideStates());
			TargetIndicatorState fromState = StateObjects.TryGetValue(from, null);
			if (fromState != null)
			{
				fromState.HideStates();
			}
			TargetIndicatorState stateObject = StateObjects.TryGetValue(to, null);
			if (stateObject != null)
			{
				// Other entries show Appear first, then swap to Active after 0.2 s.
				stateObject.ShowState((int)TargetState.Appear);
				TimerManager.ObserveAfter (0.2f).Subscribe (() => 
				{
					stateObject.ShowState((int)TargetState.Active);
					stateObject.HideState((int)TargetState.Appear);
				}).AddTo (_disposables);
			}
		}
	}

	void HideImmediate()
	{
		_disposables.Clear();
		_disposables = new CompositeDisposable();
		// Writes _currentState directly rather than through the setter, which skips EnterState and
		// its timed disappear.
		TargetIndicatorState stateObject = StateObjects.TryGetValue(CurrentState, null);
		if (stateObject != null)
		{
			stateObject.HideStates();
		}
		_currentState = State.Hidden;
		newPosition = false;
	}

	[SerializeField] TargetIndicatorState _TargetInRange;
	[SerializeField] TargetIndicatorState _TargetNotInRange;
	[SerializeField] TargetIndicatorState _NoTargetInRange;
	[SerializeField] TargetIndicatorState _NoTargetNotInRange;
	CompositeDisposable _disposables = new CompositeDisposable();
	#endregion
}
