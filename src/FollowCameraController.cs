/*
 * Moves the camera every frame toward a point worked out from either a followed transform or a
 * one-off position requested through MoveTo. Each update eases the camera with SmoothDamp toward
 * CameraPositionForTarget, which keeps the target inside the serialized viewport rect and keeps
 * the camera's own height. Setting FollowTarget or starting a new MoveTo clears any pending move,
 * so only one MoveTo observer is live at a time. A "toggleCamera" console command freezes or
 * resumes these updates.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class FollowCameraController : MonoBehaviour, IFollowCameraController
{
    private const float DEFAULT_TARGET_TRANSITION_TIME = 1f;

    [SerializeField]
    private Rect _viewport = new Rect(0.5f, 0.5f, 0f, 0f);

    private bool _cheatDetachCamera;

    private Vector3 _currentCameraVelocity;

    private ITransform _followTarget;

    /// <summary>
    /// Destination for MoveTo; it is used only while no follow target is set.
    /// </summary>
    private Vector3? _moveToPosition;

    private UniRx.IObserver<Unit> _moveToObserver;

    private IDisposable _moveToDisposable;

    /// <summary>
    /// While true, updates ease with TargetTransitionTime instead of 0.2 seconds; it is cleared
    /// once the camera gets close.
    /// </summary>
    private bool _changedTarget;

    private float _targetTransitionTime = DEFAULT_TARGET_TRANSITION_TIME;

    private CompositeDisposable _disposables = new CompositeDisposable();

    [Inject(Id = "FromComponent")]
    public Camera Camera;

    [Inject]
    private IUpdateManager UpdateManager;

    [Inject]
    private IBattleGameState BattleGameState;

    [Inject]
    private IBattleState BattleState;

    [Inject]
    private SmartConsole SmartConsole;

    public ITransform FollowTarget
    {
        get
        {
            return _followTarget;
        }
        set
        {
            _followTarget = value;
            _changedTarget = true;
            // A new follow target overrides a pending MoveTo, and that move's observer never
            // receives a value.
            CancelMoveTo();
        }
    }

    /// <summary>
    /// The returned observable is cold: nothing moves until it is subscribed. Disposing the
    /// subscription cancels the move. The observable emits one Unit and completes when
    /// UpdateCameraPosition finds the camera close to the position.
    /// </summary>
    public UniRx.IObservable<Unit> MoveTo(Vector3 position)
    {
        return Observable.Create<Unit>(delegate (UniRx.IObserver<Unit> observer)
        {
            CancelMoveTo();
            // The field is cleared directly rather than through FollowTarget, so _changedTarget is
            // not set and the default 0.2-second smoothing applies.
            _followTarget = null;
            _moveToPosition = position;
            _moveToObserver = observer;
            _moveToDisposable = Disposable.Create(CancelMoveTo);
            return _moveToDisposable;
        });
    }

    public void SetYaw(float yaw)
    {
        Camera.transform.SetYaw(yaw);
    }

    public void ResetTargetTransitionTime()
    {
        _targetTransitionTime = DEFAULT_TARGET_TRANSITION_TIME;
    }

    [Inject]
    private void OnInject()
    {
        // Both subscriptions live in _disposables and are released together in OnDestroy.
        this.UpdateManager.UpdateAsObservable().Subscribe(UpdateCameraPosition).AddTo(_disposables);
        SmartConsole.ObserveCommand("toggleCamera").Subscribe(CheatDetachCamera).AddTo(_disposables);
    }

    private void OnDestroy()
    {
        _disposables.Dispose();
    }

    private Rect Viewport
    {
        get
        {
            return _viewport;
        }
    }

    public float TargetTransitionTime
    {
        get
        {
            return _targetTransitionTime;
        }
        set
        {
            _targetTransitionTime = value;
        }
    }

    private void CancelMoveTo()
    {
        if (_moveToDisposable != null)
        {
            _moveToDisposable.Dispose();
            _moveToDisposable = null;
        }
        _moveToPosition = null;
        _moveToObserver = null;
    }

    private void UpdateCameraPosition()
    {
        if (_cheatDetachCamera)
        {
            return;
        }
        var cameraPosition = Camera.transform.position;
        // SmoothDamp's unscaled delta time keeps the camera moving even when Time.timeScale is
        // zero.
        Vector3 vector2 = CameraPositionForTarget();
        float smoothTime = 0.2f;
        if (_changedTarget)
        {
            smoothTime = TargetTransitionTime;
        }
        Camera.transform.position = Vector3.SmoothDamp(cameraPosition, vector2, ref _currentCameraVelocity, smoothTime, float.PositiveInfinity, Time.unscaledDeltaTime);
        // The distance is measured from the camera position before this frame's step. The observer
        // is copied first because CancelMoveTo clears the field, and the move is cleared before
        // the callbacks so a new MoveTo started from OnNext is not wiped out.
        if (cameraPosition.SqrDistance(vector2) < 0.1f)
        {
            _changedTarget = false;
            if (_moveToObserver != null)
            {
                var observer = _moveToObserver;
                CancelMoveTo();
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }
        }
    }

    private Vector3? GetTargetPosition()
    {
        if (FollowTarget != null)
        {
            return FollowTarget.GetPosition();
        }
        return _moveToPosition;
    }

    private Vector3 CameraPositionForTarget()
    {
        var vector = GetTargetPosition();
        if (!vector.HasValue)
        {
            // With no target, this returns the controller's own transform position, not the
            // camera's.
            return transform.position;
        }
        // Projects the target into viewport space so GetDeltaX/GetDeltaY can measure how far it
        // lies outside the dead-zone rect.
        var vector2 = Camera.WorldToViewportPoint(vector.Value);
        float deltaX = GetDeltaX(vector2.x);
        float deltaY = GetDeltaY(vector2.y);
        Vector3 position = Camera.transform.position;
        Vector3 vector3 = vector.Value - position;
        // The z offset is clamped to ±60, which limits the depth used below, so a very distant
        // target cannot push the camera arbitrarily far.
        if (vector3.z < -60f)
        {
            vector3 = vector3.WithZ(-60f);
        }
        if (vector3.z > 60f)
        {
            vector3 = vector3.WithZ(60f);
        }
        // Takes the world point at the shifted viewport coordinate, at a depth equal to the
        // offset's length, then backs it off along the camera's forward axis. This slides the
        // camera sideways by the target's excess offset. With the default rect, a target at
        // viewport x 0.7 gives deltaX 0.2 and sampling at 0.7.
        var vector4 = Camera.ViewportToWorldPoint(new Vector3(0.5f + deltaX, 0.5f + deltaY, vector3.magnitude));
        vector4 -= Camera.transform.forward * vector3.magnitude;
        // The camera's height is kept as it is.
        vector4.y = position.y;
        return vector4;
    }

    /// <summary>
    /// Returns the signed amount by which x lies outside [xMin, xMax], or 0 inside it. For example,
    /// with xMax 0.6 and an input of 0.75, the result is 0.15.
    /// </summary>
    private float GetDeltaX(float followTargetScreenPositionX)
    {
        if (followTargetScreenPositionX > Viewport.xMax)
        {
            return followTargetScreenPositionX - Viewport.xMax;
        }
        if (followTargetScreenPositionX < Viewport.xMin)
        {
            return followTargetScreenPositionX - Viewport.xMin;
        }
        return 0f;
    }

    private float GetDeltaY(float followTargetScreenPositionY)
    {
        if (followTargetScreenPositionY > Viewport.yMax)
        {
            return followTargetScreenPositionY - Viewport.yMax;
        }
        if (followTargetScreenPositionY < Viewport.yMin)
        {
            return followTargetScreenPositionY - Viewport.yMin;
        }
        return 0f;
    }

    private void CheatDetachCamera()
    {
        _cheatDetachCamera = !_cheatDetachCamera;
    }
}
