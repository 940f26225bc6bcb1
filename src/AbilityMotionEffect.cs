/*
 * Drives a caster through a motion ability effect. When the entity is initialized it resolves the
 * caster and target from the spawn parameters. Activate either applies the effect once, or, for
 * effects with a duration, plays intro and loop animations, pushes the caster toward the target
 * location with a knockback, and applies the effect on every update. That continues until the
 * caster arrives, dies, is stunned or disappears, or the duration runs out. All subscriptions live
 * in one CompositeDisposable created in Initialize, so Initialize must run before Activate.
 * Completion and cancellation both destroy the entity and dispose that set.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(EntityTransformSync))]
public class AbilityMotionEffect : MonoBehaviour, IAbilityEffect, IEntityTransformSyncDataSource
{
    /// <summary>
    /// Names of one-shot animations played on the caster; an empty name skips that step. The intro
    /// and loop run back to back in Activate, and the outro runs in Completed.
    /// </summary>
    [SerializeField] private string _introAnimation;
    [SerializeField] private string _loopAnimation;
    [SerializeField] private string _outroAnimation;
    /// <summary>
    /// Offsets handed to AbilityUtility.UseEffect together with the caster's position and rotation
    /// on each update.
    /// </summary>
    [SerializeField] private Vector2[] _spawnPositions;

    /// <summary>
    /// Velocity received through the sync interface is only stored and returned here; nothing in
    /// this class moves the transform by it.
    /// </summary>
    private float _syncVelocityX;
    private float _syncVelocityZ;

    /// <summary>
    /// Compared against the squared horizontal distance, so the caster counts as arrived within
    /// about 0.71 units (the square root of 0.5) of the target location.
    /// </summary>
    private const float kCloseEnoughDistanceSquared = 0.5f;

    private AbilityEffectParameters _parameters;
    private CompositeDisposable _disposables;
    private System.Collections.Generic.IList<IShape> _shapes;
    /// <summary>
    /// Handlers already reached during this activation; passed into UseEffect and extended with the
    /// handlers each call returns.
    /// </summary>
    private System.Collections.Generic.HashSet<IAbilityEffectHandler> _alreadyAffected;

    [Inject(Id = "FromComponent")]
    private IEntity Entity;
    [Inject] private IAbilityUtility AbilityUtility;
    [Inject] private IBattleGameState BattleGameState;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IHotspotLocator HotspotLocator;
    [Inject] private ITimerManager TimerManager;
    [Inject] private IEntityManager EntityManager;
    [Inject] private IUpdateManager UpdateManager;
    [Inject] private IDesignDataManager DesignDataManager;
    [Inject] private CurrentMatchParameters CurrentMatchParameters;

    //IEntityTransformSyncDataSource implementation
    float IEntityTransformSyncDataSource.PositionX
    {
        get { return transform.position.x; }
        // Only X is replaced; the current Y and Z of the position are kept.
        set
        {
            Vector3 newPos = transform.position;
            newPos.x = value;
            transform.position = newPos;
        }
    }

    float IEntityTransformSyncDataSource.PositionZ
    {
        get { return transform.position.z; }
        set
        {
            Vector3 newPos = transform.position;
            newPos.z = value;
            transform.position = newPos;
        }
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
        // Only the yaw is replaced; the existing X and Z Euler angles are kept.
        set { transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.WithY(value));}
    }

    public Vector3 GetCasterHotspot()
    {
        return HotspotLocator.GetHotspotLocation(CasterUnit, AbilityData.casterHotspot, _parameters.CasterHotspotLocation);
    }

    public Quaternion GetCasterHotspotRotation()
    {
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
    /// Hooks the entity lifecycle: initialization runs Initialize with the spawn parameters, and
    /// despawn disposes every subscription.
    /// </summary>
    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Cleanup;
    }

    private IGameUnit CasterUnit { get; set; }
    public IGameUnit TargetUnit { get; private set; }
    public Vector3 TargetHotspotLocation { get { return _parameters.TargetHotspotLocation; } }

    public void Initialize(object parameters)
    {
        // Created first because the despawn subscriptions below are added to it.
        _disposables = new CompositeDisposable();

		// Multiplayer receives ready-made AbilityEffectParameters and casts them; single-player
		// builds them through EntityParametersUtility. The rest of both branches is the same.
		if (!CurrentMatchParameters.SinglePlayer)
		{
			_parameters = (AbilityEffectParameters)parameters;
			_alreadyAffected = new System.Collections.Generic.HashSet<IAbilityEffectHandler>();

			TargetUnit = EntityManager.FindEntity<IGameUnit>(_parameters.TargetId);
			if (TargetUnit != null)
			{
				// If the target despawns, every subscription of this effect is dropped, including
				// the duration timer, and the effect completes.
				TargetUnit.GetDespawnObservable().Subscribe(_ => { if (_disposables != null) { _disposables.Dispose(); Completed(); } })
					.AddTo(_disposables);
			}

			CasterUnit = EntityManager.FindEntity<IGameUnit>(_parameters.CasterId);
			if (CasterUnit != null)
			{
				// A caster despawn ends the effect the same way as a target despawn.
				CasterUnit.GetDespawnObservable().Subscribe(_ => { if (_disposables != null) { _disposables.Dispose(); Completed(); } })
					.AddTo(_disposables);
			}

			AbilityUtility.PlayEffectAudio(_parameters);
		}
		else
		{
			_parameters = EntityParametersUtility.CreateAbilityEffectParameters(parameters);
			_alreadyAffected = new System.Collections.Generic.HashSet<IAbilityEffectHandler>();

			TargetUnit = EntityManager.FindEntity<IGameUnit>(_parameters.TargetId);
			if (TargetUnit != null)
			{
				TargetUnit.GetDespawnObservable().Subscribe(_ => { if (_disposables != null) { _disposables.Dispose(); Completed(); } })
					.AddTo(_disposables);
			}

			CasterUnit = EntityManager.FindEntity<IGameUnit>(_parameters.CasterId);
			if (CasterUnit != null)
			{
				CasterUnit.GetDespawnObservable().Subscribe(_ => { if (_disposables != null) { _disposables.Dispose(); Completed(); } })
					.AddTo(_disposables);
			}

			AbilityUtility.PlayEffectAudio(_parameters);
		}
    }

    /// <summary>
    /// Returns an observable that emits once when Completed raises OnCompleted; disposing it before
    /// that runs CancelledByAbilityController instead.
    /// </summary>
    public IObservable<Unit> Activate()
    {
        // Clears the caster's move goal before the effect takes over its movement.
        if (!CasterUnit.IsNull()) { CasterUnit.ClearMoveGoal(); }

        // Effect shapes come from the caster's own components, so the affected area follows the
        // caster as it moves.
        _shapes = InterfaceFinder.GetInterfaceComponents<IShape>(CasterUnit as MonoBehaviour, false);

        // If motion effect is durational, we have an explicit start and end and can play intro/loop/outro animations.
        if (AbilityEffectData.effectDuration != null)
        {
            var intro = string.IsNullOrEmpty(_introAnimation) ? Observable.ReturnUnit() : CasterUnit.PlayOneShotAnimation(_introAnimation);
            var loop = string.IsNullOrEmpty(_loopAnimation) ? Observable.ReturnUnit() : CasterUnit.PlayOneShotAnimation(_loopAnimation);
            // SelectMany starts the loop only after the intro emits; an empty name substitutes a
            // unit that emits at once.
            intro.SelectMany(_ => loop).Subscribe().AddTo(_disposables);

            // Duration timer: if the caster has not arrived by then, the effect completes anyway.
            TimerManager.ObserveAfter(AbilityEffectData.effectDuration.Value).Subscribe(_ => Completed()).AddTo(_disposables);
            UpdateManager.UpdateAsObservable().Subscribe(_ => OnUpdate()).AddTo(_disposables);

            // Match end only disposes subscriptions; it neither raises OnCompleted nor destroys
            // the entity.
            BattleGameState.ObserveMatchEnded().Subscribe(_ => Cleanup()).AddTo(_disposables);
        }
        else
        {
            // Instant case: one application at the caster's current pose, with no knockback, timer
            // or completion event.
            OnUpdate();
            return Observable.ReturnUnit();
        }

        var fortressData = FortressDataCache.GetTable<AbilityDataTable>();
        var ability = fortressData.GetValue(_parameters.AbilityID);
        var effect = ability.abilityEffects[_parameters.EffectIndex];

        // The design-data value MotionEffect.MoveSpeed (30 when not cached) is replaced by the
        // effect's own moveSpeed when set; for example, moveSpeed 12 gives 12, and a null
        // moveSpeed keeps the design value.
        float speed = DesignDataManager.GetCachedValue("MotionEffect.MoveSpeed", 30.0f);
        if (!effect.IsNull() && !effect.moveSpeed.IsNull())
        {
            speed = effect.moveSpeed.Value;
        }
        // Knockback is applied only if the caster carries a live RVOHeroAgent, moving it toward
        // TargetLocation at that speed.
        RVOHeroAgent heroAgent = (CasterUnit as MonoBehaviour).transform.GetComponent<RVOHeroAgent>();
        if (heroAgent.IsAlive())
        {
            heroAgent.ApplyKnockback(_parameters.TargetLocation, speed);
        }

        var audioDisposable = AbilityUtility.PlayEffectAudio(_parameters);
        // With cancelAudioOnEnd the audio handle joins the subscription set, so Cleanup stops it;
        // otherwise it plays out.
        if (AbilityEffectData.cancelAudioOnEnd)
        {
            audioDisposable.AddTo(_disposables);
        }

        // Take(1) ends the stream on the first completion; DoOnCancel fires only when a subscriber
        // disposes before that.
        return Observable.FromEvent(e => OnCompleted += e,
            e => OnCompleted -= e)
            .Take(1)
            .DoOnCancel(CancelledByAbilityController);
    }

    private void OnUpdate()
    {
        // Arrival, death, stun or a missing caster ends the effect before any further application.
        if (ShouldComplete)
        {
            Completed();
            return;
        }

        var entity = EntityManager.FindEntity(CasterUnit.UniqueIdentifier);
        // Applies the effect at the caster's current pose; the handlers it returns are added to
        // the set passed on the next call.
        var usedOnHeroes = AbilityUtility.UseEffect(entity, CasterUnit.GetPosition(), CasterUnit.GetRotation(), _spawnPositions, _parameters, _shapes, _alreadyAffected);
        _alreadyAffected.UnionWith(usedOnHeroes);
    }

    private bool ShouldComplete
    {
        get
        {
            // Y is flattened on both points: a caster at (0, 5, 0) and a target at (0.5, 0, 0.4)
            // give 0.25 + 0.16 = 0.41, which is below 0.5, so the effect completes despite the
            // height gap.
            if (CasterUnit.IsNull()
                || CasterUnit.IsDead
                || (CasterUnit as Actor).Stunned
                || CasterUnit.GetPosition().WithY(0.0f).SqrDistance(_parameters.TargetLocation.WithY(0.0f)) < kCloseEnoughDistanceSquared)
                return true;
            return false;
        }
    }

    private event Action OnCompleted;
    private void Completed()
    {
        // Removes the knockback here, whereas CancelledByAbilityController cancels it.
        var heroAgent = (CasterUnit as MonoBehaviour).transform.GetComponent<RVOHeroAgent>();
        if (heroAgent.IsAlive()) { heroAgent.RemoveKnockback(); }

        if (!string.IsNullOrEmpty(_outroAnimation))
        {
            // The subscription is not stored, so Cleanup below does not stop the outro.
            CasterUnit.PlayOneShotAnimation(_outroAnimation).Subscribe();
        }

        // Raised before the entity is destroyed, so the observable returned by Activate emits
        // first.
        OnCompleted.SafeEvaluate();
        EntityManager.Destroy(Entity, true);
        Cleanup();
    }

    private void CancelledByAbilityController()
    {
        var heroAgent = (CasterUnit as MonoBehaviour).transform.GetComponent<RVOHeroAgent>();
        if (heroAgent.IsAlive()) { heroAgent.CancelKnockback(); }

        EntityManager.Destroy(Entity, true);
        Cleanup();
    }

    /// <summary>
    /// Can run more than once (despawn, match end, completion); it only checks for null and never
    /// resets the field.
    /// </summary>
    private void Cleanup()
    {
        if (_disposables != null)
            _disposables.Dispose();
    }

    /// <summary>
    /// Both are looked up from FortressDataCache on every access using ids in _parameters, so they
    /// are valid only after Initialize.
    /// </summary>
    private AbilityEffectData AbilityEffectData
    {
        get { return AbilityData.abilityEffects[_parameters.EffectIndex]; }
    }

    private AbilityData AbilityData
    {
        get { return FortressDataCache.GetTable<AbilityDataTable>().GetValue(_parameters.AbilityID); }
    }
}
