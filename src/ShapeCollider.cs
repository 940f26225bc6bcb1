/*
 * Turns a GameObject's IShape components into one collider and keeps it registered with the
 * injected registry while it is in use. Under a pooled parent it follows the pool's rent and
 * return events; otherwise it registers as soon as injection completes. Dynamic colliders
 * recompute their bounds on every update tick, while static ones do so only on rent or when
 * switched to static. BoundsChanged fires only when the box actually changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Zenject;

[ExecuteInEditMode]
public class ShapeCollider : MonoBehaviour, IShapeCollider, IQuadObject<ShapeCollider>, IQuadObject
{
    [Inject] private IQuadCollisionRegistry QuadCollisionManager;
    [Inject] private IUpdateManager UpdateManager;

    public bool Static
    {
        get { return _static; }
        set
        {
            _static = value;
            // While the collider is not rented the value is only stored, and OnBeforeRent applies
            // it.
            if (_rented) StaticChanged();
        }
    }

    public IGameUnit GameUnit {
        get {
            if (_gameUnit_cached == null)
                _gameUnit_cached = GetComponent<IGameUnit>();

            return _gameUnit_cached;
        }
    }

    public event Action<ShapeCollider> BoundsChanged;
    public Rect Bounds { get { return _boundsRect; } }

    public IList<IShape> Shapes {
        get {
            // Looked up once and cached, so IShape components added later are not seen.
            return _shapes ?? (_shapes = InterfaceFinder.GetInterfaceComponents<IShape>(this, false));
        }
    }

    private IGameUnit _gameUnit_cached;
    private readonly CompositeDisposable _disposables = new CompositeDisposable();
    private IDisposable _updateDisposable;
    private bool _static, _rented;
    private IList<IShape> _shapes;
    private Rect _boundsRect;

    [Inject]
    private void OnInject()
    {
        // If an IPoolable exists above this object but no Poolable does, a Poolable is added here
        // so rent and return can still be observed.
        if (this.GetComponentInParent<IPoolable>(true) != null)
        {
            var poolable = this.GetComponentInParent<Poolable>(true);

            if (poolable == null)
                poolable = gameObject.AddComponent<Poolable>();

            poolable.ObserveBeforeRent().Subscribe(OnBeforeRent).AddTo(_disposables);
            poolable.ObserveBeforeReturn().Subscribe(OnBeforeReturn).AddTo(_disposables);
        }
        else
        {
            OnBeforeRent();
        }
    }

    private void StaticChanged()
    {
        // Switching to static refreshes the bounds one last time, since nothing updates them again
        // until the next rent.
        if (_updateDisposable != null && _static)
        {
            // If we are changing from Dynamic to Static then update once to ensure the AABB is accurate
            UpdateBounds();

            // Change now static
            _updateDisposable.Dispose();
            _updateDisposable = null;
        }

        // Dynamic Collider?
        if (_updateDisposable == null && !_static)
        {
            // Update only if this is a dynamic collider
            _updateDisposable = UpdateManager.UpdateAsObservable().Subscribe(OnUpdate);
        }
    }

    private void OnBeforeRent()
    {
        _rented = true;
        
        StaticChanged();

        // Bounds are computed before Insert, so the collider reaches the registry with a current
        // Bounds rect.
        UpdateBounds();
        
        QuadCollisionManager.Insert(this);
    }

    private void OnBeforeReturn()
    {
        // The registry is set only by injection, so it can be null when OnDestroy runs on an
        // object that was never injected.
        if (QuadCollisionManager != null)
            QuadCollisionManager.Remove(this);

        if (_updateDisposable != null)
        {
            _updateDisposable.Dispose();
            _updateDisposable = null;
        }

        _rented = false;
        // Static resets to dynamic, so a reused object must have Static set again.
        _static = false;
    }

    private void OnDestroy()
    {
        OnBeforeReturn();

        if (_disposables != null)
            _disposables.Dispose();
    }

    private void OnUpdate()
    {
        UpdateBounds();
    }

    private void UpdateBounds()
    {
        var prevBounds = _boundsRect;
        // ShapesToAABB reads Shapes[0], so the collider needs at least one IShape.
        _boundsRect = Overlap.ShapesToAABB(Shapes);

        if (prevBounds != _boundsRect)
            BoundsChanged.SafeEvaluate(this);
    }
}
