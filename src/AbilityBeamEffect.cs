/*
 * Runs a beam effect entity that links a caster unit to a target unit, applies the ability's
 * effect while both stay valid, and then destroys itself. Initialize, which is hooked to the
 * entity's initialization in OnInject, resolves the caster, its targeter and the target from the
 * parameters and starts the effect audio. Activate either applies the effect once, or, for a timed
 * effect, sets up a throttled apply tick, a per-frame validity check, a duration timer and a
 * match-end teardown. The _completed flag guards every completion path, so OnCompleted fires at
 * most once per initialization. Cleanup disposes all subscriptions and destroys the entity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using UniRx;

/// <summary>
/// used to attach to an actor with a target
/// </summary>
[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(EntityTransformSync))]
public class AbilityBeamEffect : MonoBehaviour,
    IAbilityEffect,
    IEntityTransformSyncDataSource
{
    [Inject(Id = "FromComponent")] private IEntity Entity;
    [Inject] private IAbilityUtility AbilityUtility;
    [Inject] private IBattleGameState BattleGameState;
    [Inject] private IBattleState BattleState;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IHotspotLocator HotspotLocator;
    [Inject] private ITimerManager TimerManager;
    [Inject] private IEntityManager EntityManager;
    [Inject] private IThrottledUpdateManager ThrottledUpdateManager;
    [Inject] private IUpdateManager UpdateManager;
    [Inject] private CurrentMatchParameters CurrentMatchParameters;

    private float _syncVelocityX;
    private float _syncVelocityZ;
    [SerializeField] Vector2[] _spawnPositions;

    bool _completed;
    private AbilityEffectParameters _parameters;
    private IDisposable _updateDisposable;

    private CompositeDisposable _disposables;
    private IList<IShape> _shapes;
    private ITargeter _casterTargetter;
    private Guid _sfxId;

    /// <summary>
    /// Transform.position is a struct, so each position setter edits a copy and assigns it back;
    /// setting the x or z field in place would not compile.
    /// </summary>
    float IEntityTransformSyncDataSource.PositionX
    {
        get { return transform.position.x; }
        set
        {
            var position = transform.position;
            position.x = value;
            transform.position = position;
        }
    }

    float IEntityTransformSyncDataSource.PositionZ
    {
        get { return transform.position.z; }
        set
        {
            var position = transform.position;
            position.z = value;
            transform.position = position;
        }
    }

    /// <summary>
    /// The velocities are only stored for the sync component to read and write; nothing here moves
    /// the transform with them.
    /// </summary>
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

    /// <summary>
    /// Rotation is exchanged as the y Euler angle; the setter rebuilds the rotation from the
    /// current Euler angles using WithY with the given value.
    /// </summary>
    float IEntityTransformSyncDataSource.Rotation
    {
        get { return transform.rotation.eulerAngles.y; }
        set { transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.WithY(value)); }
    }

    public Vector3 GetCasterHotspot()
    {
        // With a Core caster hotspot, the location comes from this team's core, so this branch
        // does not use CasterUnit.
        if (AbilityData.casterHotspot == Hotspot.Core)
        {
            return HotspotLocator.GetHotspotLocation(BattleState.CoreForTeam(Team), Hotspot.Core, _parameters.CasterHotspotLocation);
        }
        return HotspotLocator.GetHotspotLocation(CasterUnit, AbilityData.casterHotspot, _parameters.CasterHotspotLocation);
    }

    public Quaternion GetCasterHotspotRotation()
    {
        if (AbilityData.casterHotspot == Hotspot.Core)
        {
            return HotspotLocator.GetHotspotRotation(BattleState.CoreForTeam(Team), Hotspot.Core);
        }
        return HotspotLocator.GetHotspotRotation(CasterUnit, AbilityData.casterHotspot);
    }

    public Vector3 GetTargetHotspot()
    {
        return HotspotLocator.GetHotspotLocation(TargetUnit, AbilityData.targetHotspot, _parameters.TargetHotspotLocation);
    }

    public Quaternion GetTargetHotspotRotation()
    {
        return HotspotLocator.GetHotspotRotation(TargetUnit, AbilityData.targetHotspot);
    }

    public Team Team
    {
        get { return _parameters.Team; }
    }

    /// <summary>
    /// Runs once injection has filled the fields, so Entity can be used; every initialization of
    /// the entity calls Initialize, and every despawn calls Cleanup.
    /// </summary>
    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Cleanup;
    }

    private IGameUnit CasterUnit { get; set; }
    public IGameUnit TargetUnit { get; private set; }

    public Vector3 TargetHotspotLocation
    {
        get { return _parameters.TargetHotspotLocation; }
    }

    public void Initialize(object parameters)
    {
        // A new container is made each time because Cleanup disposes the previous one.
        _disposables = new CompositeDisposable();

        // The two branches differ only in how the parameters are obtained: multiplayer casts the
        // object directly, while single player converts it through EntityParametersUtility.
        if (!CurrentMatchParameters.SinglePlayer)
        {
            _completed = false;
            _parameters = (AbilityEffectParameters)parameters;
            var caster = EntityManager.FindEntity(_parameters.CasterId);
            // The caster's components are read only when the caster entity is found.
            if (caster.IsNotNull())
            {
                CasterUnit = caster.GetComponent<IGameUnit>();
                _casterTargetter = caster.GetComponent<ITargeter>();
            }
            TargetUnit = EntityManager.FindEntity<IGameUnit>(_parameters.TargetId);

            var effectData = GetEffectData();

            var handle = AbilityUtility.PlayEffectAudio(_parameters);
            // The audio handle joins _disposables only when cancelAudioOnEnd is set, which ties
            // the sound to the beam's lifetime; otherwise the handle is not held here.
            if (effectData.cancelAudioOnEnd)
            {
                handle.AddTo(_disposables);
            }
        }
        else
        {
            _completed = false;
            _parameters = EntityParametersUtility.CreateAbilityEffectParameters(parameters);
            var caster = EntityManager.FindEntity(_parameters.CasterId);
            if (caster.IsNotNull())
            {
                CasterUnit = caster.GetComponent<IGameUnit>();
                _casterTargetter = caster.GetComponent<ITargeter>();
            }
            TargetUnit = EntityManager.FindEntity<IGameUnit>(_parameters.TargetId);

            var effectData = GetEffectData();

            var handle = AbilityUtility.PlayEffectAudio(_parameters);
            if (effectData.cancelAudioOnEnd)
            {
                handle.AddTo(_disposables);
            }
        }
    }

    /// <summary>
    /// Returns an observable that emits once when the beam completes; disposing a subscription to
    /// it cancels the beam.
    /// </summary>
    public IObservable<Unit> Activate()
    {
        // early out of we shouldn't complete
        if (ShouldComplete)
        {
            Completed();
            return Observable.ReturnUnit();
        }

        var effectData = GetEffectData();

        var handle = AbilityUtility.PlayEffectAudio(_parameters);
        if (effectData.cancelAudioOnEnd)
        {
            handle.AddTo(_disposables);
        }

        // The shapes are taken from this object's components and passed to UseEffect on every
        // tick.
        _shapes = InterfaceFinder.GetInterfaceComponents<IShape>(this);

        // no duration:
        if (!effectData.effectDuration.HasValue)
        {
            // An effect with no duration is applied once, and the returned observable completes
            // right away.
            ThrottledUpdate();
            return Observable.ReturnUnit();
        }

        // The throttled stream, created with 1.0f, applies the effect repeatedly while the beam
        // lasts.
        ThrottledUpdateManager
                            .UpdateAsObservable(1.0f)
                            .Subscribe(_ => ThrottledUpdate())
                            .AddTo(_disposables);

        // The per-frame check lives in its own field rather than in _disposables; Cleanup disposes
        // both.
        _updateDisposable = UpdateManager
                            .UpdateAsObservable()
                            .Subscribe(_ => OnUpdate());

        TimerManager.ObserveAfter(effectData.effectDuration.Value).Subscribe(_ => TimesUp()).AddTo(_disposables);
        // At match end, Cleanup runs directly without raising OnCompleted.
        BattleGameState.ObserveMatchEnded().Subscribe(_ => Cleanup()).AddTo(_disposables);

        // Disposing calls CancelledByAbilityController, which does nothing after a normal
        // completion because _completed is already true, so the beam is not cleaned up twice
        // through this path.
        return Observable.Create<Unit>(observer =>
        {
            var cancellationDisposable = Observable.FromEvent(
                                    e => OnCompleted += e,
                                    e => OnCompleted -= e)
                                    .Take(1)
                                    .Subscribe(_ =>
            {
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            });

            return Disposable.Create(() =>
            {
                CancelledByAbilityController();
                cancellationDisposable.Dispose();
            });
        });
    }

    void OnUpdate()
    {
        if (ShouldComplete)
        {
            Completed();
        }
    }

    void ThrottledUpdate()
    {
        if (ShouldComplete)
        {
            Completed();
            return;
        }
        AbilityUtility.UseEffect(Entity, transform.position, transform.rotation, _spawnPositions, _parameters, _shapes);
    }

    /// <summary>
    /// The beam ends if the targeter, caster or target is missing, if either unit is dead, if the
    /// caster is stunned, or if the target is outside the caster's attack range. The null checks
    /// come first, so the short-circuit stops IsDead and the Actor cast from running on null. The
    /// cast requires CasterUnit to be an Actor.
    /// </summary>
    bool ShouldComplete
    {
        get
        {
            if (_casterTargetter.IsNull() || 
                CasterUnit.IsNull() || CasterUnit.IsDead ||
                TargetUnit.IsNull() || TargetUnit.IsDead ||
                ((Actor)CasterUnit).Stunned)
                return true;

            if (!_casterTargetter.IsWithinAttackRange(TargetUnit))
                return true;

            return false;
        }
    }

    /// <summary>
    /// The observable built in Activate subscribes to this event and relays it to its observer.
    /// </summary>
    event Action OnCompleted;

    /// <summary>
    /// Raises OnCompleted at once but runs Cleanup only after five chained zero-delay timers have
    /// fired in sequence. This subscription sits in _disposables, and Cleanup then disposes it.
    /// </summary>
    void TimesUp()
    {
        if (_completed)
        {
            return;
        }

        _completed = true;
        Functional.SafeEvaluate(OnCompleted);
        Observable.Concat(
            TimerManager.ObserveAfter(0f),
            TimerManager.ObserveAfter(0f),
            TimerManager.ObserveAfter(0f),
            TimerManager.ObserveAfter(0f),
            TimerManager.ObserveAfter(0f)
            ).DoOnCompleted(() => Cleanup()).Subscribe().AddTo(_disposables);
    }

    /// <summary>
    /// Unlike TimesUp, this cleans up immediately after raising OnCompleted.
    /// </summary>
    void Completed()
    {
        if (_completed)
        {
            return;
        }
        _completed = true;
        Functional.SafeEvaluate(OnCompleted);
        Cleanup();
    }

    /// <summary>
    /// Does not raise OnCompleted, because the only listener is the subscription being disposed.
    /// </summary>
    void CancelledByAbilityController()
    {
        if (_completed)
        {
            return;
        }
        _completed = true;
        Cleanup();
    }

    /// <summary>
    /// The null checks let this run on despawn before Initialize or Activate has created the
    /// subscriptions. Any ParticleSystem on the entity is stopped before the entity is destroyed.
    /// </summary>
    void Cleanup()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
        }
        if (_updateDisposable != null)
        {
            _updateDisposable.Dispose();
        }
        if (Entity.IsNotNull())
        {
            var particle = ((MonoBehaviour)Entity).GetComponent<ParticleSystem>();
            if (particle != null)
            {
                particle.Stop();
            }
            EntityManager.Destroy(Entity);
        }
    }

    private AbilityEffectData GetEffectData()
    {
        // EffectIndex selects which entry of the ability's effect list this beam uses.
        return AbilityData.abilityEffects[_parameters.EffectIndex];
    }

    /// <summary>
    /// Looked up from the data table on each access rather than cached.
    /// </summary>
    private AbilityData AbilityData
    {
        get { return FortressDataCache.GetTable<AbilityDataTable>().GetValue(_parameters.AbilityID); }
    }
}
