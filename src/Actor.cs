/*
 * Turns a spawned entity and the components injected from it into a game unit that can attack,
 * take damage, heal, buff and despawn. Zenject calls OnInject, which hooks Initialize and Despawn
 * to the entity's events and caches the hotspot child transforms. Initialize reads the unit id
 * from the spawn parameters and sets up health, movement, targeting, animation, avoidance and
 * abilities from UnitData, which is looked up by that id on every read. It also registers its
 * subscriptions in _disposables, which Despawn disposes. Damage and healing go through ApplyDamage
 * and RestoreHealth, which show floating text, update EntityHealth and then raise
 * _onHealthChanged; the health-changed and died observables are built on that event.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UniRx;
using Newtonsoft.Json;
using Pathfinding.RVO;

/// <summary>
/// Actor that uses behaviors sourced from Entity FromComponent.
/// Internally subscribes to / reacts to spawned entity
/// </summary>
[RequireComponent(typeof(Entity))]
public class Actor : MonoBehaviour,
	IActor, IGameUnit, ITransform, IAbilityEffectHandler, IHotspotSource
{
    /// <summary>
    /// Set in Initialize by BatchManager: a local batch index when this entity has authority,
    /// otherwise an opponent batch index.
    /// </summary>
    public int BatchIndex
    {
        get { return _batchIndex; }
        private set { this._batchIndex = value; }
    }


	//util
	public bool Initialized
    {
        // Becomes true only as the last step of Initialize and is never set back to false in this
        // class, not even by Despawn.
        get { return _initialized; }
        private set { _initialized = value; }
    }

    /// <summary>
    /// Initialize overwrites this from the spawn parameters. It is the key for the UnitData lookup
    /// and the unit id that Replicate spawns.
    /// </summary>
    public string UnitId
    {
        get { return _unitId; }
        set { _unitId = value; }
    }
    [SerializeField] private string _unitId;
    /// <summary>
    /// When true, Initialize sets CanBeTargeted to false.
    /// </summary>
    [SerializeField] public bool IsDummyActor;

    /// <summary>
    /// Nothing is cached here: each read fetches the cached table and looks the unit up by UnitId
    /// again. Initialize throws on an empty id before it first reads this, so the lookups that
    /// follow use a non-empty key.
    /// </summary>
    public UnitData UnitData
    {
        get
        {
            var table = DataTableManager.GetCachedTable<UnitDataTable>("DataFiles/unitData.json");
            return table.GetValue(UnitId);
        }
    }

    /// <summary>
    /// Mover is injected as optional and may be absent; with no mover this does nothing.
    /// </summary>
    public void ClearMoveGoal()
    {
        if (!Mover.IsNull())
            Mover.ClearMoveGoal();
    }


    private bool _initialized;

    /// <summary>
    /// Static, so one flag is shared by every Actor instance and the warning below is logged at
    /// most once for all of them.
    /// </summary>
    private static bool _todoLookAtWarning = false;
    /// <summary>
    /// Returns true only when a basic attack ability was actually started. The checks run in order:
    /// dead or disallowed, out of attack range, an ability already in use, then the ability
    /// controller's own usage check. Any one of them returns false before the unit rotates or
    /// stops.
    /// </summary>
    public bool TryBasicAttack(IGameUnit target, bool lookAtTarget, bool interruptAbilities)
    {
        // This runs before every check, so a call that then fails still interrupts the current
        // abilities.
        if(interruptAbilities)
            AbilityController.Interrupt();

        if (!AllowBasicAttack || IsDead)
            return false;

        //Targeter.AttackRange may differ from basicAbilityData.MaxRange so we may wish to not call this.
        if (!Targeter.IsWithinAttackRange(target))
            return false;

        //not ideal, this prevents us from using a second ability but allows clipping between
        //queued abilities that aren't raycast visible (SIW) or are otherwise performed instantly
        if (AbilityController.UsingAbility)
            return false;


        // A per-target-type override is used first, with basicAbilityId as the fallback when the
        // lookup gives null. For example, if the overrides map Air to some ability, an Air target
        // uses that ability and a Ground target uses basicAbilityId.
        string abilityId = UnitData.basicAbilityOverrides.TryGetValue(target.UnitType) ?? UnitData.basicAbilityId;

        // Any failure reason other than None aborts, so cooldowns and other usage limits are
        // checked before the unit turns or stops.
        if (AbilityController.CanUseAbility(abilityId) != AbilityUsageFailureReason.None)
            return false;

            
        if (!_todoLookAtWarning)
        {
            UnityEngine.Debug.LogWarning("MoveSpeed zero " +
                                         "Creep should be replaced with a new 'AbilityPulser' type");
            _todoLookAtWarning = true;
        }

        // Heroes turn to the target instantly and are not stopped. Other units turn smoothly only
        // when lookAtTarget is set, and they are always stopped before the ability fires.
        if (Mover.IsAlive())
        {
            if (UnitData.unitType == UnitType.Hero)
            {
                ((Mover.Agent as RVOHeroAgent)).SetRotationTarget(target, rotationInstant: true);

            }
            else
            {
                //hack: structures can do this
                if (lookAtTarget)
                {
                    ((Mover.Agent as RVOHeroAgent)).SetRotationTarget(target, rotationInstant: false);

                }

                Mover.Stop();
            }
        }

        // The source is passed as this actor. The basic-attack event below fires only after the
        // ability has been started.
        AbilityController.UseAbility(abilityId,
            target: target, sourceGameUnit: this);

        _onBasicAttack.SafeEvaluate();
        return true;
    }

    /// <summary>
    /// Only the authority side applies decay. The damage per tick is fixed when decay starts: with
    /// decayPercentagePerSecond 0.05 and MaxHealth 400, each tick of the throttled stream deals 20
    /// damage, even if MaxHealth changes later. The subscription lives in _disposables, so Despawn
    /// or a new Initialize ends it.
    /// </summary>
    public void TryStartDecay()
    {
        if (!Entity.HasAuthority)
            return;
        
        //create decay
        if (UnitData.decayPercentagePerSecond != null)
        {
            float damageAmount = UnitData.decayPercentagePerSecond.Value*EntityHealth.MaxHealth;
            ThrottledUpdateManager.UpdateAsObservable(1.0f)
                .Subscribe(_ => { EntityHealth.ApplyDamage(damageAmount); })
                .AddTo(_disposables);
        }

    }
    #region Buff

    /// <summary>
    /// Runs from Initialize, 0.2 seconds after spawn, and only on the authority side. Each buff
    /// first applies the controller's current flag and then follows its later changes. Heroes get
    /// the energy buff, all non-structures get the speed buff, and every unit gets the reduction
    /// buff. A team other than TeamA or TeamB gets none of them.
    /// </summary>
    public void InitBuff()
    {


        // fetch initial buff status
        // use rx to subscibe for future buff change
        if (UnitData.unitType == UnitType.Hero)
        {
            if (EntityTeam.Team == global::Team.TeamA)
            {
                this.TryFeedBuff_Energy(CapturePointController.EnergyBuffOn_TeamA.Value);
                CapturePointController.EnergyBuffOn_TeamA
                    .Subscribe(isOn => {TryFeedBuff_Energy(isOn);})
                    .AddTo(_disposables);
            }
            else if (EntityTeam.Team == global::Team.TeamB)
            {
                this.TryFeedBuff_Energy(CapturePointController.EnergyBuffOn_TeamB.Value);
                CapturePointController.EnergyBuffOn_TeamB
                    .Subscribe(isOn => {TryFeedBuff_Energy(isOn);})
                    .AddTo(_disposables);
            }

        }

        if (UnitData.unitType != UnitType.Structure)
        {
            if (EntityTeam.Team == global::Team.TeamA)
            {
                this.TryFeedBuff_Speed(CapturePointController.SpeedBuffOn_TeamA.Value);
                CapturePointController.SpeedBuffOn_TeamA
                    .Subscribe(isOn => {TryFeedBuff_Speed(isOn);})
                    .AddTo(_disposables);
            }
            else if (EntityTeam.Team == global::Team.TeamB)
            {
                this.TryFeedBuff_Speed(CapturePointController.SpeedBuffOn_TeamB.Value);
                CapturePointController.SpeedBuffOn_TeamB
                    .Subscribe(isOn => {TryFeedBuff_Speed(isOn);})
                    .AddTo(_disposables);
            }
        }

        if (EntityTeam.Team == global::Team.TeamA)
        {
            this.TryFeedBuff_Reduction(CapturePointController.ReductionBuffOn_TeamA.Value);
            CapturePointController.ReductionBuffOn_TeamA
                .Subscribe(isOn => {TryFeedBuff_Reduction(isOn);})
                .AddTo(_disposables);
        }
        else if (EntityTeam.Team == global::Team.TeamB)
        {
            this.TryFeedBuff_Reduction(CapturePointController.ReductionBuffOn_TeamB.Value);
            CapturePointController.ReductionBuffOn_TeamB
                .Subscribe(isOn => {TryFeedBuff_Reduction(isOn);})
                .AddTo(_disposables);
        }

    }

    #endregion buff

    /// <summary>
    /// Initialize sets this to true, except for creeps whose deploy time is below -0.1. Replicate
    /// clears it for 8 seconds after each copy.
    /// </summary>
    public bool Replicable { get; set; }

    /// <summary>
    /// Spawns one copy of this unit with the same team, position, rotation and the given stat
    /// multiplier. Replicable is cleared at once, so a second call within the cooldown does
    /// nothing. If the -1 deploy-time override reaches the copy's spawn parameters and the copy is
    /// a creep, its Initialize sees -1 &lt; -0.1 and leaves the copy non-replicable.
    /// </summary>
    public void Replicate(float statMultiplier)
    {
        if (Replicable)
        {
            Replicable = false;
            WaveManager.SpawnUnit(UnitId, EntityTeam.Team, transform.position, transform.rotation, deployTimeOverride:-1f, statMultiplierOverride: statMultiplier);
            // Temporarly store Replicable is false
            TimerManager.ObserveAfter(8.0f).Subscribe(_ =>
            {
                // The timer is held in _disposables, so despawning before the 8 seconds pass
                // cancels this re-enable.
                Replicable = true;
            }).AddTo(_disposables);
        }

    }

    /// <summary>
    /// Removes the share of maximum health that the scale factor leaves out. With MaxHealth 1000
    /// and scaleFactor 0.6, it deals 400 damage through ApplyDamage, so status damage modifiers and
    /// the match-end check still apply. Text is suppressed, and the flash is suppressed too.
    /// </summary>
    public void RescaleStats(float scaleFactor)
    {
        ApplyDamage(EntityHealth.MaxHealth * (1.0f - scaleFactor), suppressPinata: true, suppressFlash: true);

        var paramGrowthDebuff = new StatusConditionParameters("status_ded_duplicate_buff", Vector3.zero);
        StatusConditionContainer.AddStatusCondition(paramGrowthDebuff);
        
    }


    // reaction to msg from entitydata
    private void HealthWillChange(EntityHealthChangeMessage msg)
    {
        //if we are about to die, use our death ability
        if (msg.EntityHealth.CurrentHealth + msg.AttemptedChange < 0.5f)
            BattleState.WorldActorForTeam(EntityTeam.Team)
                .UseAbility(UnitData.deathAbilityId, transform.position);
    }
    
    /// <summary>
    /// Order: return if the match is ending, modify the damage by status conditions, drop tiny
    /// results, flash, show text, apply the damage to EntityHealth, then raise the health-changed
    /// event. The message holds the modified damage as a negative change.
    /// </summary>
    public void ApplyDamage(float amount, bool suppressPinata = false, bool sendPinata = false, bool suppressFlash = false)
    {
        // 게임이 이미 끝난 후면
        if(BattleGameState.MatchWillEnd == true){
            return;
        }

        // Falls back to the unit's own position when no hotspot locator is present.
        var pinataHotspot = HotspotLocator.IsAlive() ? HotspotLocator.GetHotspotLocation(this, Hotspot.Body, transform.position) : transform.position;

        // A result of 0.001 or less returns early, with no flash, no text, no health change and no
        // event.
        float incomingDamage = StatusConditionController.ModifyIncomingDamage(amount);
        if (incomingDamage <= 0.001f)
            return;
        //mirror health changes
        GameUnitHealthChangedMessage msg = new GameUnitHealthChangedMessage
        {
            GameUnit = this,
            AttemptedChange = -incomingDamage
        };

        // trigger OneShotFlash
        if (!UnitDamageFlash.IsNull())
        {
            // When the flash is suppressed on a structure, FlashSkipCount is set to 1 instead.
            // This only happens if a Structure component exists; some structures have none.
            if (suppressFlash == false)
            {
                UnitDamageFlash.Flash();
            }
            else
            {
                // 동료 기지일때는 이미 Flash 켜져있으니 다시 셋팅 방지
                if (UnitData.unitType == UnitType.Structure)
                {
                    Structure structure = this.transform.GetComponent<Structure>();
                    // core(structure) may not involved in flashing 
                    if (structure != null){ 
                        structure.FlashSkipCount = 1;
                    }
                }
            }
        }

        // Only the floating text depends on this limit. A hit of 9000 or more still reduces health
        // below, but shows no number.
        if (incomingDamage < 9000f)
        //  Active attack does not counted as a real damage. it is for the HUD network using
        {
            // In multiplayer the text shows unless suppressPinata is set. In single player it
            // shows only for TeamB units, and only when the flash is not suppressed;
            // suppressPinata is then ignored.
            if ((!CurrentMatchParameters.SinglePlayer && !suppressPinata) ||
                (CurrentMatchParameters.SinglePlayer && EntityTeam.Team == global::Team.TeamB && !suppressFlash))
                PinataTextManager.ShowDamageAt(incomingDamage, pinataHotspot);
        }

        // sendPinata is passed on to EntityHealth unchanged.
        EntityHealth.ApplyDamage(incomingDamage, sendPinata);

        // Raised after EntityHealth has changed, so subscribers such as GetOnDiedObservable read
        // the updated IsDead.
        _onHealthChanged.SafeEvaluate(msg);
        
    }

    /// <summary>
    /// Unlike ApplyDamage, this applies no status modifier, and the amount is passed through as a
    /// positive change.
    /// </summary>
    public void RestoreHealth(float amount)
    {
        // 게임이 이미 끝난 후면
        if(BattleGameState.MatchWillEnd == true){
            return;
        }

        var pinataHotspot = HotspotLocator.IsAlive() ? HotspotLocator.GetHotspotLocation(this, Hotspot.Body, transform.position) : transform.position;

        // Heals of 500 or more show no text. The text check runs before the full-health check
        // below, so a unit already at full health can still show heal text with no health change
        // or event.
        if (amount < 500)
        {
            // In single player the text shows for units with authority or on TeamA. In multiplayer
            // it always shows.
            if(!CurrentMatchParameters.SinglePlayer || 
                (Entity.HasAuthority) || 
                (CurrentMatchParameters.SinglePlayer && EntityTeam.Team == global::Team.TeamA))
                PinataTextManager.ShowHealAt(amount, pinataHotspot);

        }

        // Health within 0.01 of maximum counts as full. With MaxHealth 500 and CurrentHealth
        // 499.995 this returns, so no health change and no event occur.
        if (EntityHealth.CurrentHealth > EntityHealth.MaxHealth - 0.01f)
            return;

        //mirror health changes
        GameUnitHealthChangedMessage msg = new GameUnitHealthChangedMessage
        {
            GameUnit = this,
            AttemptedChange = amount
        };

        EntityHealth.RestoreHealth(amount);

        // Raised only when health was not already full.
        _onHealthChanged.SafeEvaluate(msg);
    }

    /// <summary>
    /// Should be called after health change, to prevent pinata duplication
    /// </summary>
    private event Action<GameUnitHealthChangedMessage> _onHealthChanged;

    /// <summary>
    /// Each subscription adds its own handler to the event, and disposing it removes that handler.
    /// Subscribers see only the changes raised after they subscribe.
    /// </summary>
    public IObservable<GameUnitHealthChangedMessage> GetHealthChangedObservable()
    {
        return Observable.FromEvent<GameUnitHealthChangedMessage>(
            e => _onHealthChanged += e,
            e => _onHealthChanged -= e);
    }

    public void ApplyStatusCondition(StatusConditionParameters parameters)
    {
        
        StatusConditionContainer.AddStatusCondition(parameters);
    }

    public void RemoveStatusCondition(StatusConditionParameters parameters)
    {
        StatusConditionContainer.RemoveStatusCondition(parameters);
    }

    
    public bool AllowBasicAttack { get; set; }
    public bool Stunned { get; set; }
    public bool CanBeTargeted { get; set; }
    public bool IsReflectingAbility { get; set; }

    /// <summary>
    /// EntityTeam is an optional injection; without it the team is Unknown.
    /// </summary>
    public Team Team { get { return EntityTeam == null ? Team.Unknown : EntityTeam.Team; } }
    public bool HasAuthority { get { return Entity.HasAuthority; } }
    public float MaxRange { get { return UnitData.maxRange; } }

    /// <summary>
    /// Without a live Circle component the getter returns 0.5 and the setter does nothing.
    /// </summary>
    public float ColliderRadius
    {
        get
        {
            Circle collider = GetComponent<Circle>();
            if (collider.IsAlive())
            {
                return collider.Radius;
            }
            else
            {
                return 0.5f;    // default 
            }
        }
        set
        {
            Circle collider = GetComponent<Circle>();
            if (collider.IsAlive())
            {
                collider.Radius = value;
            }
 
        }
    }

    /// <summary>
    /// Without a mover the getter uses ColliderRadius, and the setter does nothing.
    /// </summary>
    public float RVOControllerRadius
    {
        get
        {
            if (Mover.IsAlive())
            {
                return Mover.RVOController.radius;
            }
            else
            {
                return ColliderRadius;
            }
        }
        set
        {
            if (Mover.IsAlive())
            {
                Mover.RVOController.radius = value;
            }

        }
    }

    /// <summary>
    /// Both initial radii are captured in Initialize after the creep clamp to 1.0, so they hold the
    /// clamped values.
    /// </summary>
    public float ColliderRadius_Initial
    {
        get { return _colliderRadius_initial; }
        set { _colliderRadius_initial = value; }
    }
    public float RVOControllerRadius_Initial
    {
        get { return _rvoControllerRadius_initial; }
        set { _rvoControllerRadius_initial = value; }
    }

    private float _colliderRadius_initial;
    private float _rvoControllerRadius_initial;

    public bool IsDead { get { return EntityHealth.IsDead; } }

    /// <summary>
    /// Both explicit interface members read the same UnitData.unitType. The IAbilityEffectHandler
    /// version returns it as a nullable value.
    /// </summary>
    UnitType? IAbilityEffectHandler.UnitType { get { return UnitData.unitType; } }

    UnitType IGameUnit.UnitType { get { return UnitData.unitType; } }

    public IEnumerable<string> BasicAttackStatusConditionsToApply { get { return StatusConditionController.GetBasicAttackStatusConditionsToApply(); } }

    /// <summary>
    /// OnInject adds a key for every Hotspot value, so the indexer finds each key. When no child
    /// with the matching name exists, the stored transform is null and this returns null.
    /// </summary>
    public Vector3? GetHotspot(Hotspot hotspot)
    {
        var t = _hotspots[hotspot];
        return t.IsAlive() ? t.position : (Vector3?)null;
    }

    public Quaternion? GetHotspotRotation(Hotspot hotspot)
    {
        var t = _hotspots[hotspot];
        return t.IsAlive() ? t.rotation : (Quaternion?)null;
    }

    private event Action _onBasicAttack;

    /// <summary>
    /// Raised once for each successful TryBasicAttack, after the ability has been started.
    /// </summary>
    public IObservable<Unit> GetBasicAttackObservable()
    {
        return Observable.FromEvent(
            a => _onBasicAttack += a, a => _onBasicAttack -= a);
    }

    /// <summary>
    /// Nothing happens until someone subscribes. The clip is then registered under a prefixed name,
    /// played, and removed when playback completes or the subscription is cancelled. For example,
    /// clipPath "attack" uses the name "_one_shot_attack", so two overlapping plays of the same
    /// path share one registered clip name.
    /// </summary>
    public IObservable<Unit> PlayOneShotAnimation(string clipPath)
    {
        string actionClipName = "_one_shot_" + clipPath;
        
        return Observable.ReturnUnit()
            .Do(_ => UnitAnimator.AddActionClip(actionClipName, clipPath))
            .SelectMany(_ => UnitAnimator.PlayActionClip(actionClipName))
            .DoOnCompleted(() => UnitAnimator.RemoveActionClip(actionClipName))
            .DoOnCancel(() => UnitAnimator.RemoveActionClip(actionClipName));
    }

    /// <summary>
    /// Returns 0 when maximum health is zero, so there is no division by zero. Otherwise 250
    /// current of 1000 maximum gives 0.25.
    /// </summary>
    public float GetCurrentNormalizedHealth()
    {
        if (EntityHealth.MaxHealth == 0f)
            return 0f;

        return EntityHealth.CurrentHealth / EntityHealth.MaxHealth;
    }

	/// <summary>
	/// Reads the batch manager's capture point controller, so the result is the same for every
	/// actor.
	/// </summary>
	public bool GetCapturePointAvailability()
	{
		return BatchManager.CPC.CanCapture();
	}

    /// <summary>
    /// Only X and Z are synced; Y is always 0. Without a sync source this returns zero and
    /// SetVelocity does nothing.
    /// </summary>
    public Vector3 GetVelocity()
    {
        if (EntityTransformSyncDataSource == null)
            return Vector3.zero;
        return new Vector3(EntityTransformSyncDataSource.VelocityX, 0, EntityTransformSyncDataSource.VelocityZ);
    }

    public void SetVelocity(Vector3 v)
    {
        if (EntityTransformSyncDataSource == null)
            return;
        EntityTransformSyncDataSource.VelocityX = v.x;
        EntityTransformSyncDataSource.VelocityZ = v.z;
    }

    public UniqueIdentifier UniqueIdentifier { get { return Entity.Identifier; } }

    /// <summary>
    /// Emits this unit once on the next entity despawn, completes, and then removes its own
    /// handler. The variable is declared before it is assigned so the callback can dispose its own
    /// subscription.
    /// </summary>
    public IObservable<IGameUnit> GetDespawnObservable()
    {
        return Observable.Create<IGameUnit>(observer =>
        {
            IDisposable disposable = null;
            disposable = Observable.FromEvent(
                    e => Entity.OnDespawn += e,
                    e => Entity.OnDespawn -= e)
                .Subscribe(_ =>
                {
                    observer.OnNext(this);
                    observer.OnCompleted();
                    disposable.Dispose();
                });
            return disposable;
        });
    }

    /// <summary>
    /// Emits for every health-change message raised while the unit is dead, not only the first one.
    /// </summary>
    public IObservable<IGameUnit> GetOnDiedObservable()
    {
        return GetHealthChangedObservable()
            .Select(msg => msg.GameUnit)
            .Where(gameUnit => gameUnit.IsDead);
    }

    private readonly Dictionary<Hotspot, Transform> _hotspots = new Dictionary<Hotspot, Transform>();

    /// <summary>
    /// Every value of the Hotspot enum, used by OnInject to fill _hotspots.
    /// </summary>
    private static readonly Hotspot[] kHotspots = (Hotspot[])Enum.GetValues(typeof(Hotspot));
    
    /// <summary>
    /// Owned by this actor: Initialize disposes and recreates it, and Despawn disposes it and sets
    /// it to null.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();

    private IDisposable _displaceDisposable;

    /// <summary>
    /// Optional injections may be null. Mover, Targeter, UnitAnimator, UnitAvoidance,
    /// EntityTransformSyncDataSource and EntityTeam are null-checked in some of the places that use
    /// them.
    /// </summary>
    [InjectOptional(Id = "FromComponent")]
    private EntityTeam EntityTeam;

    [InjectOptional(Id = "FromComponent")]
    public IMover Mover;

    [InjectOptional(Id = "FromComponent")]
    private ITargeter Targeter;

    [InjectOptional(Id = "FromComponent")]
    private IUnitAnimator UnitAnimator;

    [InjectOptional(Id = "FromComponent")]
    private IEntityTransformSyncDataSource EntityTransformSyncDataSource;

    [InjectOptional(Id = "FromComponent")]
    private IUnitAvoidance UnitAvoidance;

    [InjectOptional(Id = "FromComponent")]
    private RVOHeroAgent Agent;
    
    /// <summary>
    /// Required injections, which the code uses without null checks.
    /// </summary>
    [Inject(Id = "FromComponent")]
    public IAbilityController AbilityController;

    [Inject(Id = "FromComponent")]
    private IEntity Entity;

    [Inject(Id = "FromComponent")]
    public IEntityHealth EntityHealth;

    [Inject(Id = "FromComponent")]
    public IStatusConditionContainer StatusConditionContainer;

    [Inject(Id = "FromComponent")]
    private IStatusConditionController StatusConditionController;

    [Inject(Id = "FromComponent")]
    private IUnitDamageFlash UnitDamageFlash;

    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;

    [Inject]
    private IBattleState BattleState;

    [Inject]
    private IBattleGameState BattleGameState;

    [Inject]
    private IDataTableManager DataTableManager;

    [Inject]
    private IResourceManager Resources;

    [Inject]
    private IPinataTextManager PinataTextManager;

    [Inject]
    private IHotspotLocator HotspotLocator;

    [Inject]
    private IThrottledUpdateManager ThrottledUpdateManager;

    [Inject]
    private IUnityObjectManager UnityObjectManager;

    [Inject]
    private ITimerManager TimerManager;

    [Inject]
    private IBatchManager BatchManager;

    [Inject]
    private IMatchTimer MatchTimer;

    [Inject]
    private IWaveManager WaveManager;
    
    /// <summary>
    /// Hotspot children are found by lowercased name, so Hotspot.Body becomes "hotspot_body".
    /// Dictionary.Add throws on a duplicate key, so this expects to run once per instance.
    /// </summary>
    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;

        foreach (Hotspot h in kHotspots)
        {
            var hotspotName = "hotspot_" + h.ToString().ToLower();
            var hotspot = transform.FindInChildren(hotspotName);
            _hotspots.Add(h, hotspot);
        }


    }

    /// <summary>
    /// Despawn can therefore run both on entity despawn and on destroy. Nulling the disposables
    /// makes the second disposal a no-op, and the MatchWillEnd check keeps the match from ending
    /// twice.
    /// </summary>
    private void OnDestroy()
    {
        Despawn();
    }

    /// <summary>
    /// A gate marked during tie-break ends the match. Every gate turns off power lines on its
    /// team's core, and then the subscriptions and audio are released.
    /// </summary>
    private void Despawn()
    {
        if (IsGate(this))
        {
            // _endMatchOnDeath is set only by the tie-break subscription in Initialize.
            // MatchWillEnd is set at once, so ApplyDamage, RestoreHealth and repeat despawns stop
            // before EndMatch runs a second later.
            if ( _endMatchOnDeath == true && this.BattleGameState.MatchWillEnd == false)
            {

                BattleGameState.MostRecentlyDestroyedGatePosition = transform.position;
                TimerManager.InvokeAfterDelay(1f, () => 
                {
                    BattleGameState.EndMatch(null);
                });
                this.BattleGameState.MatchWillEnd = true;
                this.MatchTimer.FreezeTimer(); // stop count down at the end

            }
            var core = BattleState.CoreForTeam(Team);
            if (!core.IsNull())
            {
                var coreTransform = ((BattleState.CoreForTeam(Team) as MonoBehaviour)).transform;
                var powerLines = coreTransform.GetComponentsInChildren<PowerLine>();
                if (powerLines.IsAlive())
                {
                    foreach (var line in powerLines)
                    {
                        // TeamA lines turn off when their ServerSide matches the destroyed gate's
                        // side, and TeamB lines turn off when it differs.
                        if (line.Team == Team.TeamA && line.ServerSide == BattleState.SideForPosition(transform.position))
                            line.TurnOff();
                        else if (line.Team == Team.TeamB && line.ServerSide != BattleState.SideForPosition(transform.position))
                            line.TurnOff();
                    }
                }

            }
        }

        if (!_disposables.IsNull())
        {
            _disposables.Dispose();
            _disposables = null;
        }

        if (!_displaceDisposable.IsNull())
        {
            _displaceDisposable.Dispose();
            _displaceDisposable = null;
        }

        var shot = transform.GetComponent<OneShotAudio>();

        if (!shot.IsNull())
        {
            shot.BeforeReturn();
        }
    }

    private bool _endMatchOnDeath;

    private int _batchIndex;

    /// <summary>
    /// Runs on the entity's OnInitialized event and can run again on a reused instance. It disposes
    /// the old subscriptions before creating new ones, so earlier subscriptions don't pile up.
    /// </summary>
    private void Initialize(object parameters)
    {
        Replicable = true;

        // Creeps are clamped to radius 1.0: a collider radius of 1.4 becomes 1.0. A deploy time
        // below -0.1 marks the creep as non-replicable.
        if (!transform.GetComponent<Creep>().IsNull())
        {
            float deployTime = EntityParametersUtility.GetDeployTime(parameters);
            if (deployTime < -0.1f)
            {
                Replicable = false;
            }

            if (ColliderRadius > 1.0f)
                ColliderRadius = 1.0f;
            if (RVOControllerRadius > 1.0f)
                RVOControllerRadius = 1.0f;
        }
        ColliderRadius_Initial = ColliderRadius;
        RVOControllerRadius_Initial = RVOControllerRadius;

        AllowBasicAttack = true;
        Stunned = false;

        // if it's dummy actor, do not give damage or be attackable
        if (IsDummyActor == true)
            CanBeTargeted = false;
        else
            CanBeTargeted = true;

        IsReflectingAbility = false;

        _unitId = EntityParametersUtility.GetUnitId(parameters);


        if (_disposables != null)
        {
            _disposables.Dispose();
        }

        // The new container exists before the empty-id check, so even when Initialize throws,
        // _disposables is not left disposed.
        _disposables = new CompositeDisposable();

        if (string.IsNullOrEmpty(_unitId))
        {
            throw new ArgumentNullException("_unitId");
        }

        // Maximum health comes from the unit data each time the unit initializes.
        var unitData = UnitData;
        this.EntityHealth.MaxHealth = unitData.health;

        _endMatchOnDeath = false;
        // When tie-break starts, gates and cores stop basic attacks and turret rotation, cores
        // turn off their own power lines, and gates are marked to end the match when they despawn.
        this.MatchTimer.ObserveTieBreakStarted()
            .Where(_ => IsGateOrCore(this))
            .Subscribe(_ =>
            {
                AllowBasicAttack = false;
                var structure = transform.GetComponent<Structure>();
                if (structure.IsAlive())
                {
                    structure.AllowTurretRotation = false;
                }

                if(IsCore(this))
                {
                	var powerLines = transform.GetComponentsInChildren<PowerLine>();
                	if(powerLines.IsAlive()){
                		foreach (var line in powerLines) {
                		    line.TurnOff();
                		}
                	}
                }
                if(IsGate(this))
                {
                	 _endMatchOnDeath = true;
                }
            })
            .AddTo(_disposables);

        
        if (this.Entity.HasAuthority)
        {
            BatchIndex = BatchManager.CreateLocalBatchIndex(Entity.Identifier);
            string deathAbilityId = this.UnitData.deathAbilityId;
            if (string.IsNullOrEmpty(deathAbilityId) == false)
            {

                // HealthWillChange fires the death ability through the team's world actor when the
                // pending health would fall below 0.5. For example, current 30 and change -30
                // gives 0, which triggers it.
                this.EntityHealth.GetHealthWillChangeObservable()
                    .Subscribe(HealthWillChange)
                    .AddTo(_disposables);
                //Equip the death ability right away, so the entity never stays alive on the field
                //without a loaded death ability.
                AbilityController.EquipAbility(deathAbilityId);
            }


        }
        else
            BatchIndex = BatchManager.CreateOpponentBatchIndex(Entity.Identifier);

        if (!UnitAnimator.IsNull())
        {
            if (!string.IsNullOrEmpty(unitData.idleAnimationPath))
            {
                UnitAnimator.SetIdleClip(unitData.idleAnimationPath);
            }

            if (!string.IsNullOrEmpty(unitData.walkAnimationPath))
            {
                UnitAnimator.SetWalkClip(unitData.walkAnimationPath);
            }

            if (!string.IsNullOrEmpty(unitData.runAnimationPath))
            {
                UnitAnimator.SetRunClip(unitData.runAnimationPath);
            } 
            if (!string.IsNullOrEmpty(unitData.summonAnimationPath))
            {
                UnitAnimator.SetSummonClip(unitData.summonAnimationPath);
            }
        }

        if (!Mover.IsNull())
        {
            Mover.MaxSpeed = unitData.speed;

        }

        // Equips the basic ability and each distinct override ability once, so TryBasicAttack can
        // use any of them.
        AbilityController.EquipAbility(this.UnitData.basicAbilityId);

        this.UnitData.basicAbilityOverrides
            .Select(kvp => kvp.Value)
            .Distinct()
            .ForEach(AbilityController.EquipAbility);
            
        AbilityController.MaxRange = unitData.maxRange;

        if (!Targeter.IsNull())
        {
            Targeter.AttackRange = unitData.attackRange;
            Targeter.TargetPriority = unitData.targetPriority;
        }

        // The unit type picks the avoidance layer, and that layer picks the collision mask.
        if (!UnitAvoidance.IsNull())
        {
        	RVOGameLayer layer = GetRVOGameLayer(UnitData.unitType);
        	UnitAvoidance.Layer = layer;
        	UnitAvoidance.CollidesWith = GetRVOCollisionMask(layer);
        }

        //for replay players
        this.BattleGameState.ObserveMatchEnded()
            .Subscribe(_ => Despawn())
            .AddTo(_disposables);

        //reset temporary status effects such as buffs
        StatusConditionContainer.Clear();

        // The container is cleared just before this, so InitBuff, run 0.2 seconds later, applies
        // the current capture-point buffs to an empty container.
        if (Entity.HasAuthority)
        {
            // delay a little bit to get actual initially applied buffs
            TimerManager.ObserveAfter(0.2f)
                .Subscribe(_ => InitBuff())
                .AddTo(_disposables);
        }

        // Set last, after every step of Initialize has run without throwing.
        Initialized = true;
    }


    /// <summary>
    /// Casts the injected state to the concrete BattleState and compares references with its two
    /// cores and four gates.
    /// </summary>
    private bool IsGateOrCore(IGameUnit unit)
    {
        return unit == (BattleState as BattleState).CoreA ||
                unit == (BattleState as BattleState).CoreB ||
                unit == (BattleState as BattleState).GateLeftA ||
                unit == (BattleState as BattleState).GateRightA ||
                unit == (BattleState as BattleState).GateLeftB ||
                unit == (BattleState as BattleState).GateRightB;
    }
    private bool IsCore(IGameUnit unit)
    {
        return unit == (BattleState as BattleState).CoreA ||
                unit == (BattleState as BattleState).CoreB;
    }
    private bool IsGate(IGameUnit unit)
    {
        return 
                unit == (BattleState as BattleState).GateLeftA ||
                unit == (BattleState as BattleState).GateRightA ||
                unit == (BattleState as BattleState).GateLeftB ||
                unit == (BattleState as BattleState).GateRightB;
    }

    // buff related
    private void TryFeedBuff_Speed(bool isOn)
    {
        // Apply and remove use the same status id, built at the unit's current position.
        if (isOn)
        {
            var statusConditionParameters = new StatusConditionParameters("status_movespeed_buff", this.transform.position);
            this.ApplyStatusCondition(statusConditionParameters);
        }
        else
        {
            var statusConditionParameters = new StatusConditionParameters("status_movespeed_buff", this.transform.position);
            this.RemoveStatusCondition(statusConditionParameters);
        }
    }
    private void TryFeedBuff_Energy(bool isOn)
    {
        if (isOn)
        {
            var statusConditionParameters = new StatusConditionParameters("status_energy_buff", this.transform.position);
            this.ApplyStatusCondition(statusConditionParameters);
        }
        else
        {
            var statusConditionParameters = new StatusConditionParameters("status_energy_buff", this.transform.position);
            this.RemoveStatusCondition(statusConditionParameters);
        }
    }
    private void TryFeedBuff_Reduction(bool isOn)
    {
        if (isOn)
        {
            var statusConditionParameters = new StatusConditionParameters("status_reduction_buff", this.transform.position);
            this.ApplyStatusCondition(statusConditionParameters);
        }
        else
        {
            var statusConditionParameters = new StatusConditionParameters("status_reduction_buff", this.transform.position);
            this.RemoveStatusCondition(statusConditionParameters);
        }
    }

    /// <summary>
    /// A new dictionary is built on each call; it covers Air, Ground, Structure and Hero.
    /// </summary>
    private RVOGameLayer GetRVOGameLayer(UnitType unitType)
    {
        var typeToRvoLayer = new Dictionary<UnitType, RVOGameLayer>()
        {
            {UnitType.Air, RVOGameLayer.Air},
            {UnitType.Ground, RVOGameLayer.Ground},
            {UnitType.Structure, RVOGameLayer.Structure},
            {UnitType.Hero, RVOGameLayer.Hero},
        };

        return typeToRvoLayer.GetValue(unitType);
    }

    /// <summary>
    /// Air units avoid only Hero and Air, Ground and Structure avoid Hero, Ground and Structure,
    /// and Hero avoids Hero and Structure.
    /// </summary>
    private RVOGameLayer GetRVOCollisionMask(RVOGameLayer layer)
    {
        var lookup = new Dictionary<RVOGameLayer, RVOGameLayer>()
        {
            {RVOGameLayer.Air, RVOGameLayer.Hero | RVOGameLayer.Air},
            {RVOGameLayer.Ground, RVOGameLayer.Hero | RVOGameLayer.Ground | RVOGameLayer.Structure},
            {RVOGameLayer.Structure, RVOGameLayer.Hero | RVOGameLayer.Ground | RVOGameLayer.Structure},
            {RVOGameLayer.Hero, RVOGameLayer.Hero | RVOGameLayer.Structure}
        };
        return lookup.GetValue(layer);
    }

    /// <summary>
    /// Calls to this method, including the evaluation of their arguments, are compiled in only when
    /// the DEBUG_LOG symbol is defined.
    /// </summary>
    [Conditional("DEBUG_LOG")]
    private void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }
}
