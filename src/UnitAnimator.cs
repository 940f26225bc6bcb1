/*
 * Drives a unit's Animator through its own AnimatorOverrideController. Clips load from resources
 * into fixed Idle, Walk, Run and Summon slots and into numbered Action slots, and each action key
 * maps to the trigger name that plays its slot. After the entity initializes, OnUpdate runs every
 * frame from the update manager. It applies queued key removals, completes the observable of a
 * playing action once the Animator is back in the Move state, and feeds a smoothed velocity to the
 * "Velocity" parameter. Despawn stops these updates, completes any pending action and clears every
 * key mapping.
 */
using UnityEngine;
using Zenject;
using UniRx;
using System;
using System.Collections.Generic;


[RequireComponent(typeof(Entity))]
public class UnitAnimator : MonoBehaviour, IUnitAnimator
{
    const String kSummonClipKey = "Summon";
    const int kMaxActionClips = 13; // Assumes 16 action nodes in base_unit_animcontroller, 3 reserved for Idle/Walk/Run (and Summon)

    [Inject(Id = "FromComponent")]
    IEntity Entity;

    [SerializeField] float _playSpeed = 1.0f;

    private IMover Mover { get { return _mover_cached; } }
    private Animator Animator { get { return _animator_cached; } }
    private AnimatorOverrideController AnimController { get { return _animController; } }

    /// <summary>
    /// Maps caller keys to Animator trigger names, either "ActionN" or "Summon". For action keys
    /// the same name is also the override slot that holds the loaded clip.
    /// </summary>
    private readonly Dictionary<string, string> _actionIndexMap = new Dictionary<string, string>();
    /// <summary>
    /// Keys queued by RemoveActionClip; OnUpdate unmaps them only while the Animator is in the Move
    /// state.
    /// </summary>
    private readonly HashSet<string> _actionsToRemove = new HashSet<string>();
    /// <summary>
    /// Observer of the action that PlayActionClip is currently waiting on; null when nothing is
    /// waiting.
    /// </summary>
    private IObserver<Unit> _actionObserver;
    private AnimatorOverrideController _animController;

    private Vector3? _prevPosition = null;

    [Inject] IResourceManager ResourceManager;
    [Inject] IUpdateManager UpdateManager;

    private static bool _loggedWarning = false;
    private static bool _reportedBadSpeed = false;

    private IMover _mover_cached;
    private Animator _animator_cached;

    /// <summary>
    /// Velocity measured in the last OnUpdate, as a share of the mover's MaxSpeed; the lagging
    /// field below eases toward it and is what the Animator receives.
    /// </summary>
    public float GetCurrentVelocity;
    private float _currentLaggingVelocity;
    /// <summary>
    /// Becomes true once the Animator has left Move after an action trigger, so the next return to
    /// Move can be read as the action finishing.
    /// </summary>
    private bool _hasStartedAnim = false;

    public void AddActionClip(String actionClipKey, String clipPath)
    {
        // A key that is already mapped keeps its slot and clip, so a second call with a different
        // path is ignored.
        if (_actionIndexMap.ContainsKey(actionClipKey)) {
            return;
        }

        // Slots are handed out as the lowest index not held by a mapped key, so a slot freed by a
        // removed key can be reused and its older clip is overwritten here.
        int clipIndex = 0;
        // Example: with Action0 and Action2 held, the loop finds Action0 taken and Action1 free,
        // so clipIndex is 1.
        while (_actionIndexMap.ContainsValue("Action" + clipIndex)) {
            clipIndex++;
        }
        // This check runs before the Summon branch, so a Summon mapping is also refused once all
        // 13 action slots are held.
        if (clipIndex >= kMaxActionClips) {
            throw new NotSupportedException("To many action clips added, add more slots in base_unit_animcontroller");
        }

        // A path equal to "Summon" maps the key to the Summon trigger and loads nothing; the clip
        // comes from SetSummonClip.
        if (kSummonClipKey == clipPath) {
            _actionIndexMap[actionClipKey] = kSummonClipKey;
        } else {
            _actionIndexMap[actionClipKey] = "Action" + clipIndex;
            AnimController["Action" + clipIndex] = LoadClip(clipPath);
        }
    }

    public void RemoveActionClip(String actionClipKey)
    {
        // Removal is queued rather than done at once, so a key is only unmapped while no action
        // state is playing.
        _actionsToRemove.Add(actionClipKey);
    }

    public IObservable<Unit> PlayActionClip(String actionClipKey)
    {
        // Nothing plays until subscription. Each new subscription first completes the previous
        // caller's observer, and disposing a subscription interrupts the clip without completing
        // it.
        return Observable.Create<Unit>(observer => {
            InterruptActionClip ();
            _actionObserver = observer;

            _hasStartedAnim = false;

            PlayActionClip_Internal(actionClipKey);

            return Disposable.Create(InterruptActionClipWithoutComplete);
        });
    }

    public void PlayActionClip_ReceivingSide(String actionClipKey)
    {
        // Only instances without authority play through this path, and no observer is kept, so
        // nothing reports when the clip ends.
        if (Entity.HasAuthority) {
            return;
        }

        PlayActionClip_Internal(actionClipKey);
    }

    private void PlayActionClip_Internal(String actionClipKey)
    {
        // An unmapped key, including one already removed by OnUpdate, only logs an error and plays
        // nothing.
        if (!_actionIndexMap.ContainsKey(actionClipKey)) {
            Debug.LogError("actionClipKey missing in actionIndexMap");
            return;
        }

        String actionClipName = _actionIndexMap.GetValue(actionClipKey);
        Animator.SetTrigger(actionClipName);
    }

    public void SetIdleClip(String clipPath)
    {
        AnimController["Idle"] = LoadClip(clipPath);
    }

    public void SetWalkClip(String clipPath)
    {
        AnimController["Walk"] = LoadClip(clipPath);
    }

    public void SetRunClip(String clipPath)
    {
        AnimController["Run"] = LoadClip(clipPath);
    }

    public void SetSummonClip(String clipPath)
    {
        AnimController[kSummonClipKey] = LoadClip(clipPath);
    }

    public void InterruptActionClip()
    {
        // The waiting caller is completed without an OnNext, which tells an interruption apart
        // from a clip that ran to its end in OnUpdate.
        if (_actionObserver != null) {
            _actionObserver.OnCompleted() ;
            _actionObserver = null;
        }

        InterruptActionClipWithoutComplete();
    }

    private void InterruptActionClipWithoutComplete()
    {
        if (!_actionObserver.IsNull()) {
            _actionObserver = null;
            _hasStartedAnim = false;
        }

        // The Interrupt trigger is sent only when the Animator is active and not already in Move,
        // so an idle or moving unit gets no trigger it has no action to leave.
        if (!Animator.isActiveAndEnabled) {
            return;
        }

        if (IsInMoveState()) {
            return;
        }

        if (Animator.isInitialized) {
            Animator.SetTrigger("Interrupt");
        }
    }

    private bool IsInMoveState()
    {
        return Animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Move");
    }

    private void Awake()
    {
        _mover_cached = GetComponent<IMover>();
        _animator_cached = GetComponentInChildren<Animator>();

        if (Animator != null) {
            // Wrapping the assigned controller in a new override controller lets this unit swap
            // clips without changing other units that share the base controller.
            _animController = new AnimatorOverrideController();
            _animController.runtimeAnimatorController = Animator.runtimeAnimatorController;
            Animator.runtimeAnimatorController = _animController;
        }
    }

    void OnUpdate()
    {
        if (_actionsToRemove.Count > 0 && IsInMoveState()) {
            foreach (String actionToRemove in _actionsToRemove) {
                _actionIndexMap.Remove(actionToRemove);
            }
            _actionsToRemove.Clear();
        }

        if (_actionObserver != null) {
            bool isInMoveState =  IsInMoveState ();
            // Example: on the frame the trigger is set the state usually still reads Move. A later
            // frame in the action state sets the flag, and the first frame back in Move emits one
            // value and completes.
            if (!_hasStartedAnim  && !isInMoveState) {
                _hasStartedAnim = true;
            }

            if(_hasStartedAnim && isInMoveState) {
                _hasStartedAnim = false;
                _actionObserver.OnNext(Unit.Default);
                _actionObserver.OnCompleted();
                _actionObserver = null;
            }
        }

        GetCurrentVelocity = CurrentVelocity();
        // The smoothed value moves 2 units per second toward the target and snaps to it once
        // within 0.05. Example: with a target of 1.0, a current value of 0.2 and a deltaTime of
        // 0.02, each frame adds 0.04. After 19 frames it reaches 0.96, and the next frame snaps it
        // to 1.0.
        if(GetCurrentVelocity - _currentLaggingVelocity > 0.05f) {
            _currentLaggingVelocity += Time.deltaTime*2;
        } else if(_currentLaggingVelocity - GetCurrentVelocity > 0.05f) {
            _currentLaggingVelocity -= Time.deltaTime*2;
        } else {
            _currentLaggingVelocity = GetCurrentVelocity;
        }

        if (Animator.isInitialized) {
            Animator.SetFloat ("Velocity", _currentLaggingVelocity);
        }
        
        
        // Stored after the reading, so the next frame measures only the movement since this one.
        _prevPosition = transform.position;
    }

    private float CurrentVelocity()
    {
        if (Mover == null) {
            return 0.0f;
        }

        // These two checks matter ...
        float maxSpeed = Mover.MaxSpeed;
        if (maxSpeed <= 0.0f) {
            return 0.0f;
        }

        // _prevPosition is first set at the end of OnUpdate, so the first update after
        // initialization reports 0.
        if (!_prevPosition.HasValue) {
            return 0.0f;
        }

        Vector3 posDiffLastFrame = transform.position - _prevPosition.Value; // Diff since last frame

        Vector3 vel = posDiffLastFrame / Time.deltaTime;
        // Dividing by MaxSpeed makes 1.0 mean full speed; a MagApprox_XZ result of 5 with a
        // MaxSpeed of 10 gives 0.5.
        float value = vel.MagApprox_XZ () / maxSpeed ;

        // The flag is static, so the warning is logged at most once for all units together, and
        // never while the profiler is enabled.
        if (!_reportedBadSpeed && !UnityEngine.Profiling.Profiler.enabled) {
            if (value < 0.0f || value > 1.0f) {
                _reportedBadSpeed = true;
                Debug.LogWarning ("Bad Speed: " + value);
            }
        }

        return value;
    }

    AnimationClip LoadClip(String clipPath)
    {
        return ResourceManager.LoadAsset<AnimationClip>(clipPath);
    }

    [Inject]
    void OnInject()
    {
        // OnUpdate is subscribed only in Initialize, so no per-frame work happens before the
        // entity initializes.
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;

        if (!_loggedWarning) {
            _loggedWarning = true;
        }
    }

    void Initialize(System.Object parameters)
    {
        Animator.speed = _playSpeed;
        UpdateManager.Subscribe(OnUpdate);
    }

    private void Despawn()
    {
        if(UpdateManager != null) {
            UpdateManager.Unsubscribe(OnUpdate);
        }
        // Completes any caller still waiting on an action before the mappings are cleared. The
        // override slots keep their clips until AddActionClip overwrites them.
        InterruptActionClip();
        GetCurrentVelocity = 0f;
        _currentLaggingVelocity = 0f;
        _hasStartedAnim = false;
        _actionIndexMap.Clear();
        _actionsToRemove.Clear();
    }
}
