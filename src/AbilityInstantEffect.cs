/*
 * Runs an ability effect entity: on initialization it reads its AbilityEffectParameters, resolves
 * the caster and target units, and completes early if either of them despawns. Activate applies
 * the effect at the current transform and schedules completion after the effect duration. Complete
 * re-enables caster movement and destroys the entity. One CompositeDisposable holds every
 * subscription, audio handle, follow loop and timer, so disposing it stops all of them together.
 * Initialize must run before Activate, because Activate reads _parameters and _disposables. The
 * class also answers hotspot position and rotation queries and exposes its pose to the transform
 * sync component.
 */
using System.Linq;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary> Basic implementation of a ability effect. </summary>
[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(EntityTransformSync))]
public class AbilityInstantEffect : MonoBehaviour, IAbilityEffect, IEntityTransformSyncDataSource
{
    /// <summary>
    /// Only takes effect when the caster is found in Initialize and Initialize runs to its end,
    /// which requires a target id.
    /// </summary>
    [SerializeField] bool _followCaster;
    /// <summary>
    /// Only stored for the sync interface; nothing here moves the transform using these values.
    /// </summary>
    float _syncVelocityX;
    float _syncVelocityZ;

    /// <summary>
    /// Passed unchanged to AbilityUtility.UseEffect on activation.
    /// </summary>
    [SerializeField]                        Vector2[]                 _spawnPositions;

    [Inject(Id = "FromComponent")]          IEntity                   Entity;

    [Inject]                                IAbilityUtility           AbilityUtility;
    [Inject]                                IBattleGameState          BattleGameState;
    [Inject]                                IBattleState              BattleState;
            
    [Inject]                                IFortressDataCache        FortressDataCache;
    [Inject]                                IHotspotLocator           HotspotLocator;
    [Inject]                                ITimerManager             TimerManager;
    [Inject]                                IUpdateManager            UpdateManager;
    [Inject]                                IEntityManager            EntityManager;

    [Inject]                                CurrentMatchParameters    CurrentMatchParameters;

    /// <summary>
    /// Null until Initialize; the caster hotspot getters then fall back to the transform, and
    /// AbilityData returns null.
    /// </summary>
    AbilityEffectParameters                 _parameters;
    /// <summary>
    /// Set by the duration timer and read by ShouldComplete.
    /// </summary>
    bool                                    _durationEnded;
    CompositeDisposable                     _disposables;

    #region IEntityTransformSyncDataSource Interface

    /// <summary>
    /// Vector3 is a struct, so the whole position is copied, changed and written back; y and z are
    /// kept.
    /// </summary>
    float IEntityTransformSyncDataSource.PositionX { get { return transform.position.x; } 
                                                     set { var p = transform.position; p.x = value; transform.position = p; } }

    float IEntityTransformSyncDataSource.PositionZ { get { return transform.position.z; } 
                                                     set { var p = transform.position; p.z = value; transform.position = p; } }

    float IEntityTransformSyncDataSource.VelocityX { get { return _syncVelocityX; } set { _syncVelocityX = value; } }

    float IEntityTransformSyncDataSource.VelocityZ { get { return _syncVelocityZ; } set { _syncVelocityZ = value; } }

    /// <summary>
    /// Only the yaw is synced; for example, setting 180 on euler (10,90,0) gives (10,180,0).
    /// </summary>
    float IEntityTransformSyncDataSource.Rotation  { get { return transform.rotation.eulerAngles.y; } 
                                                     set { transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.WithY(value)); } }

    #endregion

    #region IAbilityEffect Interface

    public Vector3 GetCasterHotspot()
    {
        if (_parameters == null)
        {
            return transform.position;
        }

        // A random hotspot that the locator cannot supply falls back to the caster location stored
        // in the parameters.
        if (AbilityData.targetingType == TargetingType.RandomHotspot)
        {
            return HotspotLocator.GetRandomHotspotLocation(CasterUnit, AbilityData.abilityId) ?? _parameters.CasterHotspotLocation;
        }
        else if (AbilityData.casterHotspot == Hotspot.Core)
        {
            // Core abilities take the hotspot from the core of this effect's team, not from the
            // caster unit.
            return HotspotLocator.GetHotspotLocation(BattleState.CoreForTeam(Team), Hotspot.Core, _parameters.CasterHotspotLocation);
        }
        else
        {
            // With no caster left, the effect stays at its own position.
            if(CasterUnit.IsNull())
            {
                return transform.position;
            }

            // If the caster is a live structure with a turret hotspot, the turret point takes
            // priority over the locator.
            Actor actor = EntityManager.FindEntity<Actor>(CasterUnit.UniqueIdentifier);

            if(actor.IsAlive())
            {
                Structure structure = actor.transform.GetComponent<Structure>();

                if(structure.IsAlive())
                {
                    Vector3? structurePosition = structure.TurretHotspotPosition;

                    if(structurePosition.HasValue)
                    {
                        return structurePosition.Value;
                    }
                }
            }

            return HotspotLocator.GetHotspotLocation(CasterUnit, AbilityData.casterHotspot, _parameters.CasterHotspotLocation);
        }
    }

    /// <summary>
    /// Mirrors GetCasterHotspot case by case, but uses identity as the fallback rather than a
    /// stored value.
    /// </summary>
    public Quaternion GetCasterHotspotRotation()
    {
        if (_parameters == null)
        {
            return transform.rotation;
        }

        if (AbilityData.targetingType == TargetingType.RandomHotspot)
        {
            return HotspotLocator.GetRandomHotspotRotation(CasterUnit, AbilityData.abilityId) ?? Quaternion.identity;
        }
        else if (AbilityData.casterHotspot == Hotspot.Core)
        {
            return HotspotLocator.GetHotspotRotation(BattleState.CoreForTeam(Team), Hotspot.Core, Quaternion.identity);
        }
        else
        {
            if(CasterUnit.IsNull())
            {
                return transform.rotation;
            }

            Actor actor = EntityManager.FindEntity<Actor>(CasterUnit.UniqueIdentifier);

            if(actor.IsAlive())
            {
                Structure structure = actor.transform.GetComponent<Structure>();

                if(structure.IsAlive())
                {
                    Quaternion? structurePosition = structure.TurretHotspotRotation;

                    if(structurePosition.HasValue)
                    {
                        return structurePosition.Value;
                    }
                }
            }

            return HotspotLocator.GetHotspotRotation(CasterUnit, AbilityData.casterHotspot, Quaternion.identity);
        }
    }

    /// <summary>
    /// Picks a random target hotspot for RandomHotspot abilities, or else the configured target
    /// hotspot, with the stored target location as the fallback in both cases.
    /// </summary>
    public Vector3 GetTargetHotspot()
    {
        if (AbilityData.targetingType == TargetingType.RandomHotspot)
        {
                return HotspotLocator.GetRandomHotspotLocation(TargetUnit, AbilityData.abilityId) ?? _parameters.TargetHotspotLocation;
        }

        return HotspotLocator.GetHotspotLocation(TargetUnit, AbilityData.targetHotspot, _parameters.TargetHotspotLocation);
    }

    public Quaternion GetTargetHotspotRotation()
    {
        if (AbilityData.targetingType == TargetingType.RandomHotspot)
        {
            return HotspotLocator.GetRandomHotspotRotation(TargetUnit, AbilityData.abilityId) ?? Quaternion.identity;
        }

        return HotspotLocator.GetHotspotRotation(TargetUnit, AbilityData.targetHotspot, Quaternion.identity);
    }

    /// <summary>
    /// Reads _parameters directly, so it is only valid after Initialize has set them.
    /// </summary>
    public Team Team { get { return _parameters.Team; } }

    [Inject]
    void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn     += Despawn;
    }

    /// <summary>
    /// Null when the caster id matches no entity.
    /// </summary>
    IGameUnit CasterUnit { get; set; }

    /// <summary>
    /// Stays unset when there is no target id or no entity matches it.
    /// </summary>
    public IGameUnit TargetUnit { get; private set; }

    public Vector3 TargetHotspotLocation { get { return _parameters.TargetHotspotLocation; } }

    public void Initialize(object parameters)
    {
        // Replaced on each spawn because Despawn disposes the previous one.
        _disposables = new CompositeDisposable();

        // In multiplayer the parameters arrive already typed; in single player they are built by
        // EntityParametersUtility.
        if (!CurrentMatchParameters.SinglePlayer)
        {
            _parameters = (AbilityEffectParameters)parameters;
            if (_parameters.IsNull()) { return; }

            // Only the first effect's spawn location is checked, not the effect at EffectIndex.
            if (AbilityData.abilityEffects.Count > 0 && AbilityData.abilityEffects[0].spawnLocation == EffectSpawnLocation.CasterDeath)
            {
                _parameters.IgnoreSpawnBlock = true;
            }

            CasterUnit = EntityManager.FindEntity<IGameUnit>(_parameters.CasterId);

            if (CasterUnit != null)
            {
                // Despawn of the caster disposes everything, which stops following and the timer,
                // and then completes the effect.
                CasterUnit.GetDespawnObservable().Subscribe(_ =>
                {
                    // Disposing first ends every other subscription, including this one, before
                    // Complete destroys the entity.
                    if (_disposables != null)
                    {
                        _disposables.Dispose();
                        Complete();
                    }
                }).AddTo(_disposables);
            }
            // Returning here also skips the audio and the follow-caster subscription further down.
            if (_parameters.TargetId.IsNull()) { return;}

            TargetUnit = EntityManager.FindEntity<IGameUnit>(_parameters.TargetId);
            if (TargetUnit != null)
            {

                TargetUnit.GetDespawnObservable().Subscribe(_ =>
                {
                    if (_disposables != null)
                    {
                        _disposables.Dispose();
                        Complete();
                    }
                }).AddTo(_disposables);
            }

            // The audio handle is kept only when cancelAudioOnEnd is set, so that disposing the
            // effect stops the sound.
            var t = AbilityUtility.PlayEffectAudio(_parameters);

            if (AbilityEffectData.cancelAudioOnEnd) 
            {_disposables.Add(t);}
        }
        else
        {
            _parameters = EntityParametersUtility.CreateAbilityEffectParameters(parameters);
            if (_parameters.IsNull()) { return; }

            if (AbilityData.abilityEffects.Count > 0 && AbilityData.abilityEffects[0].spawnLocation == EffectSpawnLocation.CasterDeath)
            {
                _parameters.IgnoreSpawnBlock = true;
            }

            CasterUnit  = EntityManager.FindEntity<IGameUnit>(_parameters.CasterId);

            if (CasterUnit != null)
            {
                CasterUnit.GetDespawnObservable().Subscribe(_ =>
                {
                    if (_disposables != null)
                    {
                        _disposables.Dispose();
                        Complete();
                    }
                }).AddTo(_disposables);
            }
            if (_parameters.TargetId.IsNull()) { return;}

            TargetUnit  = EntityManager.FindEntity<IGameUnit>(_parameters.TargetId);
            if (TargetUnit != null)
            {

                TargetUnit.GetDespawnObservable().Subscribe(_ =>
                {
                    if (_disposables != null)
                    {
                        _disposables.Dispose();
                        Complete();
                    }
                }).AddTo(_disposables);
            }

            var t       = AbilityUtility.PlayEffectAudio(_parameters);

            if (AbilityEffectData.cancelAudioOnEnd) 
            {_disposables.Add(t);}
        }

        // Each update snaps the effect onto the caster hotspot pose until the disposables are
        // disposed.
        if (CasterUnit != null && _followCaster)
        {
            UpdateManager.UpdateAsObservable().Subscribe(_ =>
            {
                transform.position = GetCasterHotspot();
                transform.rotation = GetCasterHotspotRotation();
            }).AddTo(_disposables);
        }
    }

    /// <summary>
    /// Always returns an observable that emits once, so callers never wait on the effect's
    /// duration.
    /// </summary>
    public IObservable<Unit> Activate()
    {
        _durationEnded = false;

        if (ShouldComplete)
        {
            Complete();
            return Observable.ReturnUnit();
        }

        // The shape components are passed to UseEffect together with the spawn positions.
        var interfaces = InterfaceFinder.GetInterfaceComponents<IShape>(this, false);

        // Basic attacks only apply when the caster is alive, not dead and not stunned; the caster
        // is cast to Actor for the stun check.
        if (AbilityData.abilityType == AbilityType.Basic)
        {
            if (CasterUnit.IsAlive() && !CasterUnit.IsDead && !(CasterUnit as Actor).Stunned)
            {
                var units = AbilityUtility.UseEffect(Entity,
                                                    transform.position,
                                                    transform.rotation,
                                                    _spawnPositions,
                                                    _parameters,
                                                    interfaces,
                                                    null).Select(unit => unit as IGameUnit).Where(unit => unit.IsAlive() && !unit.IsDead);

                foreach (IGameUnit unit in units)
                {
                    // Every basic-attack status condition goes to each live hit unit, or back to
                    // the caster when that unit reflects abilities. For example, with 2 conditions
                    // and 3 hits, one of them reflecting, the caster gets 2 conditions and the
                    // other two units get 2 each.
                    foreach (string s in CasterUnit.BasicAttackStatusConditionsToApply)
                    {
                        if (unit.IsAlive() && (unit as Actor).IsReflectingAbility)
                        {
                            CasterUnit.ApplyStatusCondition(new StatusConditionParameters(s, CasterUnit.GetPosition()));
                        }
                        else
                        {
                            unit.ApplyStatusCondition(new StatusConditionParameters(s, unit.GetPosition()));
                        }
                    }
                }
            }
        }
        else
        {
            // For non-basic abilities the affected units are not used further.
            AbilityUtility.UseEffect(Entity, 
                                     transform.position, 
                                     transform.rotation, 
                                     _spawnPositions, 
                                     _parameters, 
                                     interfaces,
                                     null);
        }

        // Activation plays the effect audio again, separately from the audio started in
        // Initialize.
        var t = AbilityUtility.PlayEffectAudio(_parameters);

        if (AbilityEffectData.cancelAudioOnEnd) 
        {_disposables.Add(t);}

        //Schedule the completion of the effect
        TimerManager.ObserveAfter(AbilityEffectData.effectDuration ?? 0).Subscribe(_ =>
        {
            // A null effectDuration counts as 0, so the flag is set after a zero-length delay.
            _durationEnded = true;
        }).AddTo(_disposables);

        // Checks ShouldComplete on each update and calls Complete once it turns true.
        UpdateManager.WhenAsObservable(() => ShouldComplete).Subscribe(_ => Complete()).AddTo(_disposables);

        // Match end only disposes the subscriptions; unlike Complete, it neither destroys the
        // entity nor touches caster movement.
        BattleGameState.ObserveMatchEnded().Subscribe(_ => Despawn()).AddTo(_disposables);

        return Observable.ReturnUnit();
    }

    #endregion

    /// <summary>
    /// Selects the effect entry by EffectIndex.
    /// </summary>
    AbilityEffectData AbilityEffectData      { get { return AbilityData.abilityEffects[_parameters.EffectIndex]; } }

    void Despawn()
    {
        if (_disposables != null) { _disposables.Dispose(); }
    }

    /// <summary> Finishes the ability effect. </summary>
    void Complete()
    {
        // Movement is re-allowed only for a live caster that is not stunned and still has a mover.
        if (CasterUnit.IsAlive() && !(CasterUnit as Actor).Stunned)
        {
            IMover mover = (CasterUnit as Actor).Mover;

            if (mover.IsAlive())
            {
                mover.AllowMovement = true;
            }
        }

        EntityManager.Destroy(Entity, true);
    }

    bool ShouldComplete
    {
        get
        {
            if (_durationEnded) { return true; }
            return false;
        }
    }

    /// <summary>
    /// Looks the ability up by id on every access; it is null before parameters are set.
    /// </summary>
    AbilityData AbilityData                  { get { return _parameters == null ? null : FortressDataCache.GetTable<AbilityDataTable>().GetValue(_parameters.AbilityID); } }
}
