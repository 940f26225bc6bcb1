/*
 * Drives a turret entity: it turns in place toward a chosen target unit, exposes named child
 * hotspot transforms, and reads and writes its transform for network sync. Injection picks the
 * default attack hotspot and subscribes OnUpdate to the update manager's stream, and OnDestroy
 * disposes that subscription. SetRotationTarget records a target change in the batch manager only
 * when this entity has authority, while every instance rotates locally toward whatever target it
 * holds. Hotspot lookups are cached per enum value, including lookups that found nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using ModestTree.Util;
using System;
using UniRx;
using Zenject;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(AbilityController))]
[RequireComponent(typeof(EntityTransformSync))]
[RequireComponent(typeof(EntityHealthChild))]
[RequireComponent(typeof(EntityTeam))]
public class Turret : MonoBehaviour, ITurret, IEntityTransformSyncDataSource, IHotspotSource, ITransform
{
    [InjectOptional(Id = "FromComponent")]
    private IUnitDamageFlash UnitDamageFlash;

    [Inject(Id = "FromComponent")]
    private IEntity Entity;

    [Inject(Id = "FromComponent")]
    private IAbilityController AbilityController;

    [Inject]
    private IBatchManager BatchManager;

    [Inject]
    private IUpdateManager UpdateManager;

    [Inject]
    private IBattleGameState BattleGameState;

    [Inject]
    private ITeamUtility TeamUtility;

    [Inject]
    private IEntityManager EntityManager;

    [SerializeField] public IUnitAnimator UnitAnimator;

    [SerializeField] public Animator Animator;
    
    private float _syncVelocityX;
    private float _syncVelocityZ;

    private Transform _hotspot;
    public bool AllowRotation { get;set; }

    private IGameUnit _rotationTarget;

    IDisposable _updateDisposable;

    /// <summary>
    /// Caches child lookups per hotspot, null results included, so a missing child is searched for
    /// only once.
    /// </summary>
    readonly Dictionary<Hotspot, Transform> _hotspots = new Dictionary<Hotspot, Transform>();

    public void SetRotationTarget(IGameUnit targetUnit)
    {
        // Only a changed target is recorded, compared by reference; a target that is not alive is
        // recorded as identifier 0.
        if (Entity.HasAuthority && ReferenceEquals(_rotationTarget, targetUnit) == false)
        {
            if(targetUnit.IsAlive())
                BatchManager.RecordTurretRotation(Entity.Identifier, targetUnit.UniqueIdentifier);
            else BatchManager.RecordTurretRotation(Entity.Identifier, new UniqueIdentifier(0));
        }
        _rotationTarget = targetUnit;
    }

    public void Flash()
    {
        if (UnitDamageFlash != null)
        {
            UnitDamageFlash.Flash();
        }
    }

    public Transform Hotspot { get { return _hotspot; } }

    public Vector3? GetHotspot(Hotspot hotspot)
    {
        Transform h;
        if (_hotspots.TryGetValue(hotspot, out h) == false)
        {
            // The child name is the enum name in lower case after a prefix, so a value named
            // Attack looks up hotspot_attack.
            string hotspotName = "hotspot_" + hotspot.ToString().ToLower();
            h = transform.FindInChildren(hotspotName);
            _hotspots.Add(hotspot, h);
        }
        return h != null ? h.position : (Vector3?)null;
    }

    public Quaternion? GetHotspotRotation(Hotspot hotspot)
    {
        Transform h;
        if (_hotspots.TryGetValue(hotspot, out h) == false)
        {
            string hotspotName = "hotspot_" + hotspot.ToString().ToLower();
            h = transform.FindInChildren(hotspotName);
            _hotspots.Add(hotspot, h);
        }
        return h != null ? h.rotation : (Quaternion?)null;
    }

    #region Sync

    float IEntityTransformSyncDataSource.PositionX
    {
        get { return transform.position.x; }
        set { Vector3 pos = transform.position; pos.x = value; transform.position = pos; }
    }

    float IEntityTransformSyncDataSource.PositionZ
    {
        get { return transform.position.z; }
        set { Vector3 pos = transform.position; pos.z = value; transform.position = pos; }
    }

    float IEntityTransformSyncDataSource.VelocityX
    {
        get { return _syncVelocityX; }
        set { _syncVelocityX = value; }
    }

    float IEntityTransformSyncDataSource.VelocityZ
    {
        get { return _syncVelocityZ; }
        set { _syncVelocityZ = value; }
    }

    float IEntityTransformSyncDataSource.Rotation
    {
        get { return transform.rotation.eulerAngles.y; }
        // Only the yaw is replaced; the existing x and z Euler angles are kept.
        set { transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.WithY(value)); }
    }

    #endregion

    private void OnUpdate()
    {
        // Skips rotation when it is disabled, when no live target is set, or when the entity
        // manager no longer finds the target.
        if (!AllowRotation || !_rotationTarget.IsAlive() || _rotationTarget.IsDead || EntityManager.FindEntity(_rotationTarget.UniqueIdentifier).IsNull())
            return;

        var dir = (_rotationTarget.GetPosition() - transform.position).WithY(0);
        var lookAt = Quaternion.LookRotation(dir);

        // When the target is within 1.5 units horizontally (2.25 squared), no turning happens.
        if (dir.sqrMagnitude > (1.5f * 1.5f))
        {
            // Differences of 3 degrees or less are left alone. Larger ones close at up to 360
            // degrees per second, which is 6 degrees per frame at 60 frames per second.
            if (Mathf.Abs(Mathf.DeltaAngle(transform.rotation.eulerAngles.y, lookAt.eulerAngles.y)) > 3.0f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, lookAt, 360 * Time.deltaTime);
            }
        }
    }

    [Inject]
    void OnInject()
    {
        AllowRotation = true;

        // Falls back from the attack child to the body child to the origin child; _hotspot stays
        // unset if none of them is found.
        _hotspot = transform.Find("hotspot_attack");
        if (!_hotspot.IsAlive())
            _hotspot = transform.Find("hotspot_body");
        if (!_hotspot.IsAlive())
            _hotspot = transform.Find("hotspot_origin");

        _rotationTarget = null;

        // The disposable is kept so that OnDestroy can end the subscription.
        _updateDisposable = UpdateManager.UpdateAsObservable().Subscribe((_) => OnUpdate());
    }

    void OnDestroy()
    {
        if (_updateDisposable != null)
        {
            _updateDisposable.Dispose();
            _updateDisposable = null;
        }
    }
}
