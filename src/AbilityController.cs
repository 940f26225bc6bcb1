/*
 * Runs ability casting for one entity. It tracks which abilities are equipped, along with their
 * cooldowns and energy needs, and CanUseAbility decides whether a cast may start. Abilities
 * without an animation run at once as instant casts. Others wait in a queue and start when the
 * running ability can be interrupted, which BlockInterruption can hold off for an interruptDelay.
 * ActivateAbility spends energy, starts cooldowns, plays the animation and spawns each ability
 * effect as an entity: locally with a recorded batch event in multiplayer, or through networked
 * instantiation in single player. Initialize and Despawn are hooked to the entity's lifecycle in
 * OnInject; they create and tear down the per-spawn subscriptions and reset state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using UniRx;

[RequireComponent(typeof(Entity))]
public class AbilityController : MonoBehaviour, IAbilityController
{
    /// <summary>
    /// Scales every cooldown started after it is set. The CooldownMultiplier setter also rescales
    /// cooldowns that are already running.
    /// </summary>
    private float _cooldownMultiplier = 1f;
    /// <summary>
    /// Applied only to BasicAttack and Dynamic abilities, through
    /// EffectiveOutgoingDamageMultiplier.
    /// </summary>
    private float _outgoingDamageMultiplier = 1f;
    private float _incomingDamageMultiplier = 1f;
    private float _outgoingDamageAdder = 0f;
    private float _lifestealMultiplier = 1f;

    /// <summary>
    /// When false, CanUseAbility reports Blocked for every ability.
    /// </summary>
    private bool _allowAbilityUse = true;
    /// <summary>
    /// False while BlockInterruption holds the active ability. Queued casts and interrupt requests
    /// then wait until it turns true again.
    /// </summary>
    private bool _canInterruptActiveAbility = true;

    private AbilityDataTable _abilityDataTable;
    private ITurret _turret;

    /// <summary>
    /// Set when Interrupt is called during a blocked window. It is consumed by the
    /// CanInterruptActiveAbility setter once blocking ends.
    /// </summary>
    private bool _interruptRequested;

    /// <summary>
    /// Holds the completion subscriptions of instant casts. It is disposed and replaced in
    /// ForceInterrupt, and recreated in Initialize after Despawn disposes it.
    /// </summary>
    private CompositeDisposable _instantDisposables = new CompositeDisposable();
    /// <summary>
    /// The single non-instant ability currently playing. It owns that cast's disposables, so
    /// clearing it cancels the cast's pending waits.
    /// </summary>
    private ActiveAbility _activeAbility = new ActiveAbility();
    /// <summary>
    /// Maps an ability id to the absolute Time.time at which its cooldown ends, not to a remaining
    /// duration.
    /// </summary>
    private Dictionary<string, float> _cooldowns = new Dictionary<string, float>();

    private readonly HashSet<string> _equippedAbilityIds = new HashSet<string>();
    /// <summary>
    /// Every entry points at the same _instantDisposables container, so disposing one entry's value
    /// disposes the subscriptions of all instant casts.
    /// </summary>
    private readonly Dictionary<string, IDisposable> _activeInstantAbilities = new Dictionary<string, IDisposable>();

    /// <summary>
    /// Pending non-instant casts as (ability id, target, caster). They are started one at a time by
    /// InterruptActiveAbility.
    /// </summary>
    private readonly Queue<Tuple<string, IdentifierOrPosition, IGameUnit>> _queuedAbilities = new Queue<Tuple<string, IdentifierOrPosition, IGameUnit>>();

    public CompositeDisposable MostRecentAbilityDisposables   { get { return _mostRecentAbilityDisposables; } }

    /// <summary>
    /// Container for the latest cast. A new non-instant cast disposes the previous one, while
    /// instant casts replace the reference without disposing it.
    /// </summary>
    private CompositeDisposable _mostRecentAbilityDisposables;

    /// <summary>
    /// Lives for one spawn: created in Initialize, disposed in Despawn. It holds the health
    /// subscription and the effect timers.
    /// </summary>
    private CompositeDisposable _disposables;

    /// <summary>
    /// Resolved in OnInject from the injected component, this object or its children. Initialize
    /// replaces it for turrets.
    /// </summary>
    private IUnitAnimator _verifiedUnitAnimator;
    private Animator _verifiedAnimator;

    [InjectOptional(Id = "FromComponent")]
    private IEntityHealth EntityHealth;

    [InjectOptional(Id = "FromComponent")]
    private IEnergyTracker EnergyTracker;

    [InjectOptional(Id = "FromComponent")]
    private IUnitAnimator UnitAnimator;

    [InjectOptional(Id = "FromComponent")]
    private Animator AnimatorInstance;

    [InjectOptional(Id = "FromComponent")]
    private EntityTeam EntityTeam;

    [InjectOptional(Id = "FromComponent")]
    private IHotspotSource HotspotSource;

    [Inject(Id = "FromComponent")]
    private IEntity Entity;

    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;

    [Inject]
    private IAudioManager AudioManager;

    [Inject]
    private IBattleGameState BattleGameState;

    [Inject]
    private IBattleState BattleState;

    [Inject]
    private IResourceManager ResourceManager;

    [Inject]
    private IDataTableManager DataTableManager;

    [Inject]
    private IDesignDataManager DesignDataManager;

    [Inject]
    private IHotspotLocator HotspotLocator;

    [Inject]
    private INetworking Networking;

    [Inject]
    private IEntityManager EntityManager;

    [Inject]
    private ITimerManager TimerManager;

    [Inject]
    private ITime Time;

    [Inject]
    private IBatchManager BatchManager;

    [Inject]
    private IUnityObjectManager UnityObjectManager;

    [Inject]
    private IAbilityUtility AbilityUtility;

    public UniqueIdentifier CasterIdentifierOverride { private get; set; }

    public float MaxRange { private get; set; }

    /// <summary>
    /// An ability counts as instant when its data has no animation name. Instant abilities skip the
    /// queue and the ActiveAbility slot.
    /// </summary>
    public bool IsAbilityInstant(string abilityId)
    {
        var abilityData = GetAbilityData(abilityId);
        return string.IsNullOrEmpty(abilityData.animation);
    }

    /// <summary>
    /// Setting a new value rescales running cooldowns in proportion.
    /// </summary>
    public float CooldownMultiplier
    {
        get
        {
            return _cooldownMultiplier;
        }
        set
        {
            if (_cooldownMultiplier == value)
            {
                return;
            }

            // The old value is kept to turn each remaining time back into its base length before
            // applying the new multiplier.
            var oldValue = _cooldownMultiplier;
            _cooldownMultiplier = value;

            // Update any existing cooldowns accordingly
            foreach (var pair in new Dictionary<string, float>(_cooldowns))
            {
                var remainingTime = pair.Value - Time.time;
                // Expired cooldowns are left untouched, since their stored end time is already in
                // the past.
                if (remainingTime > 0)
                {
                    var amountRemainingNormalized = remainingTime / oldValue;
                    var cooldown = amountRemainingNormalized * _cooldownMultiplier;
                    _cooldowns[pair.Key] = Time.time + cooldown;
                }
            }
        }
    }

    /// <summary>
    /// These damage values are read when effect parameters are built in ActivateAbility. Despawn
    /// resets the multipliers and the adder, but not the lifesteal value.
    /// </summary>
    public float OutgoingDamageMultiplier
    {
        get
        {
            return _outgoingDamageMultiplier;
        }
        set
        {
            _outgoingDamageMultiplier = value;
        }
    }
    public float IncomingDamageMultiplier
    {
        get
        {
            return _incomingDamageMultiplier;
        }
        set
        {
            _incomingDamageMultiplier = value;
        }
    }
    public float OutgoingDamageAdder
    {
        get
        {
            return _outgoingDamageAdder;
        }
        set
        {
            _outgoingDamageAdder = value;
        }
    }

    public float LifestealMultiplier
    {
        get
        {
            return _lifestealMultiplier;
        }
        set
        {
            _lifestealMultiplier = value;
        }
    }

    /// <summary>
    /// Each Ignore flag excludes one target UnitType from the matching bonus in
    /// EffectiveOutgoingDamageMultiplier or EffectiveOutgoingDamageAdder.
    /// </summary>
    public bool OutgoingDamageMultiplier_IgnoreStructure { get; set; }
    public bool OutgoingDamageMultiplier_IgnoreHero { get; set; }
    public bool OutgoingDamageMultiplier_IgnoreAir { get; set; }
    public bool OutgoingDamageMultiplier_IgnoreGround { get; set; }

    public bool OutgoingDamageAdder_IgnoreStructure { get; set; }
    public bool OutgoingDamageAdder_IgnoreHero { get; set; }
    public bool OutgoingDamageAdder_IgnoreAir { get; set; }
    public bool OutgoingDamageAdder_IgnoreGround { get; set; }

    /// <summary>
    /// Runs after injection. It clears the ignore flags, resolves the animators and hooks
    /// Initialize and Despawn to the entity's lifecycle events.
    /// </summary>
    [Inject]
    private void OnInject()
    {
        OutgoingDamageMultiplier_IgnoreStructure = false;
        OutgoingDamageMultiplier_IgnoreHero = false;
        OutgoingDamageMultiplier_IgnoreAir = false;
        OutgoingDamageMultiplier_IgnoreGround = false;

        OutgoingDamageAdder_IgnoreStructure = false;
        OutgoingDamageAdder_IgnoreHero = false;
        OutgoingDamageAdder_IgnoreAir = false;
        OutgoingDamageAdder_IgnoreGround = false;

        _verifiedUnitAnimator = UnitAnimator;
        // Falls back first to an IUnitAnimator on this object, then to one in its children, when
        // none was injected.
        if (_verifiedUnitAnimator.IsNull())
        {
            var unitAnimator = this.transform.GetComponent<IUnitAnimator>();
            if (!unitAnimator.IsNull())
            {
                _verifiedUnitAnimator = unitAnimator;
            }
        }
        if (_verifiedUnitAnimator.IsNull())
        {
            var unitAnimator = this.transform.GetComponentInChildren<IUnitAnimator>();
            if (!unitAnimator.IsNull())
            {
                _verifiedUnitAnimator = unitAnimator;
            }
        }

        _verifiedAnimator = AnimatorInstance;
        // The same three-step lookup as above, for the Unity Animator that receives direct
        // triggers in ActivateAbility.
        if (_verifiedAnimator.IsNull())
        {
            var animator = this.transform.GetComponent<Animator>();
            if (!animator.IsNull())
            {
                _verifiedAnimator = animator;
            }
        }
        if (_verifiedAnimator.IsNull())
        {
            var animator = this.transform.GetComponentInChildren<Animator>();
            if (!animator.IsNull())
            {
                _verifiedAnimator = animator;
            }
        }

        // Initialize must run before casts, because it creates _disposables and
        // _instantDisposables.
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    /// <summary>
    /// Equipping is required by CanUseAbility. Adding an id twice leaves the set unchanged. The
    /// animation is registered under its own name, so PlayActionClip can later find it.
    /// </summary>
    public void EquipAbility(string abilityId)
    {
        _equippedAbilityIds.Add(abilityId);

        var abilityData = GetAbilityData(abilityId);
        var animation = abilityData.animation;
        if (!string.IsNullOrEmpty(animation))
        {
            if (_verifiedUnitAnimator.IsAlive())
            {
                _verifiedUnitAnimator.AddActionClip(animation, animation);
            }
        }
    }

    /// <summary>
    /// Mirrors EquipAbility: drops the id and unregisters its action clip when an animator is
    /// present.
    /// </summary>
    public void RemoveAbility(string abilityId)
    {
        _equippedAbilityIds.Remove(abilityId);

        var abilityData = GetAbilityData(abilityId);
        var animation = abilityData.animation;
        if (!string.IsNullOrEmpty(animation))
        {
            if (_verifiedUnitAnimator.IsAlive())
            {
                _verifiedUnitAnimator.RemoveActionClip(animation);
            }
        }
    }

    /// <summary>
    /// Returns the seconds until the ability is usable: the larger of the remaining timer and the
    /// time needed to regenerate missing energy. Example: cost 5, 3 available and 2 s per point
    /// gives 4 s; with 1.5 s left on the timer, the result is 4.
    /// </summary>
    public float GetAbilityCooldown(string abilityId)
    {
        // The InstantCooldown match setting disables cooldowns entirely, including the energy
        // wait.
        if (CurrentMatchParameters.InstantCooldown)
        {
            return 0;
        }

        var timeCooldown = 0f;
        float remainingCooldown;
        // An ability that was never cast has no entry and adds no time cooldown.
        if (_cooldowns.TryGetValue(abilityId, out remainingCooldown))
        {
            timeCooldown = Mathf.Max(0, remainingCooldown - Time.time);
        }

        var energyCooldown = 0f;
        var energyCost = (float)GetAbilityData(abilityId).energyCost;
        // Without an energy tracker, energy never contributes a wait here.
        if (energyCost > 0 && EnergyTracker.IsAlive())
        {
            var pointShortfall = Mathf.Max(0, energyCost - EnergyTracker.EnergyAvailable);
            energyCooldown = pointShortfall * EnergyTracker.SecondsPerPoint;
        }

        return Mathf.Max(timeCooldown, energyCooldown);
    }

    /// <summary>
    /// Returns the remaining fraction, from 0 (ready) to 1, taking the slower of timer and energy.
    /// Example: a base cooldown of 10, multiplier 1 and 4 s left gives 0.6 progress; cost 5 with 4
    /// available gives 0.8 progress; the result is 1 - 0.6 = 0.4.
    /// </summary>
    public float GetAbilityCooldownNormalized(string abilityId)
    {
        if (CurrentMatchParameters.InstantCooldown)
        {
            return 0;
        }

        var abilityData = GetAbilityData(abilityId);

        var timeCooldown = 1f;
        float remainingCooldown;
        // The divisor is the full scaled cooldown. Without an entry or a cooldown value, timer
        // progress stays at 1 and does not affect the result.
        if (abilityData.cooldown != null && _cooldowns.TryGetValue(abilityId, out remainingCooldown))
        {
            timeCooldown = 1f - Mathf.Max(0, remainingCooldown - Time.time) / (abilityData.cooldown.Value * _cooldownMultiplier);
        }

        var energyCooldown = 1f;
        var energyCost = (float)abilityData.energyCost;
        if (energyCost > 0 && EnergyTracker.IsAlive())
        {
            var pointShortfall = Mathf.Max(0, energyCost - EnergyTracker.EnergyAvailable);
            energyCooldown = 1f - (pointShortfall / energyCost);
        }

        return 1f - Mathf.Min(timeCooldown, energyCooldown);
    }

    /// <summary>
    /// Resets ability cooldowns
    /// </summary>
    public void ResetCooldowns()
    {
        foreach (var pair in new Dictionary<string, float>(_cooldowns))
        {
            var abilityId = pair.Key;
            var cooldown = GetAbilityData(abilityId).cooldown;
            if (cooldown != null)
            {
                _cooldowns[abilityId] = Time.time + cooldown.Value;
            }
        }
    }

    /// <summary>
    /// Makes ability cooldowns really long
    /// </summary>
    public void ElongateCooldowns()
    {
        foreach (var pair in new Dictionary<string, float>(_cooldowns))
        {
            var abilityId = pair.Key;
            var cooldown = GetAbilityData(abilityId).cooldown;
            if (cooldown != null)
            {
                _cooldowns[abilityId] = Time.time + 1000f;
            }
        }
    }

    /// <summary>
    /// Checks whether the ability can be used right now
    /// </summary>
    public CanUseCondition CanUseAbility(string abilityId)
    {
        return CanUseAbility(abilityId, false);
    }

    /// <summary>
    /// Checks whether the ability can be used right now
    /// </summary>
    public CanUseCondition CanUseAbility(string abilityId, bool assert)
    {
        if (!AllowAbilityUse)
        {
            if (assert)
            {
                throw new InvalidOperationException("Can not use ability " + abilityId + " right now: !AllowAbilityUse");
            }
            return CanUseCondition.Blocked;
        }

        if (!_equippedAbilityIds.Contains(abilityId))
        {
            if (assert)
            {
                throw new InvalidOperationException("Can not use ability " + abilityId + " right now: not equipped");
            }
            return CanUseCondition.NotEquipped;
        }

        if (IsDead)
        {
            if (assert)
            {
                throw new InvalidOperationException("Can not use ability " + abilityId + " right now: dead");
            }
            return CanUseCondition.HeroDead;
        }

        // With a live tracker and a positive SecondsPerPoint, an energy shortfall already makes
        // GetAbilityCooldown positive and is reported here as NotCooledDown. The energy check
        // below catches a missing tracker, a zero rate, or InstantCooldown matches.
        if (GetAbilityCooldown(abilityId) > 0)
        {
            if (assert)
            {
                throw new InvalidOperationException("Can not use ability " + abilityId + " right now: cooldown");
            }
            return CanUseCondition.NotCooledDown;
        }

        var energyCost = GetAbilityData(abilityId).energyCost;
        if (energyCost > 0 &&
            (!EnergyTracker.IsAlive() ||
                EnergyTracker.EnergyAvailable < energyCost))
        {
            if (assert)
            {
                throw new InvalidOperationException("Can not use ability " + abilityId + " right now: requires more energy");
            }
            return CanUseCondition.NotEnoughEnergy;
        }

        // Rejects a second cast of the same instant ability until its completion removes the
        // entry. This also keeps the Add in ActivateAbility from meeting a duplicate key.
        if (_activeInstantAbilities.ContainsKey(abilityId))
        {
            if (assert)
            {
                throw new InvalidOperationException("Can not use ability " + abilityId + " right now: already active");
            }
            return CanUseCondition.AlreadyInUse;
        }

        // Each ability id can wait in the queue at most once.
        if (_queuedAbilities.Any(val => val.Item1 == abilityId))
        {
            if (assert)
            {
                throw new InvalidOperationException("Can not use ability " + abilityId + " right now: _queuedAbilities");
            }
            return CanUseCondition.AlreadyInUse;
        }

        if (!_activeAbility.Cleared && _activeAbility.AbilityId == abilityId)
        {
            if (assert)
            {
                throw new InvalidOperationException("Can not use ability " + abilityId + " right now: _activeAbility");
            }
            return CanUseCondition.AlreadyInUse;
        }

        return CanUseCondition.CanUse;
    }

    /// <summary>
    /// Use the ability with the specified ID, if possible
    /// </summary>
    public void UseAbility(string abilityId, IGameUnit target, IGameUnit caster)
    {
        // A null target becomes a null identifier. GetTargettedPosition then falls back to the
        // point MaxRange ahead of the caster.
        var targetId = target.IsNull() ? null : target.UniqueIdentifier;

        UseAbility(abilityId, new IdentifierOrPosition(targetId), caster);
    }

    /// <summary>
    /// Use the ability with the specified ID, if possible
    /// </summary>
    public void UseAbility(string abilityId, Vector3 position, IGameUnit caster)
    {
        UseAbility(abilityId, new IdentifierOrPosition(position), caster);
    }

    /// <summary>
    /// Both public overloads end here. Ability use is silently dropped when CanUseAbility does not
    /// return CanUse.
    /// </summary>
    private void UseAbility(string abilityId, IdentifierOrPosition idOrPosition, IGameUnit caster)
    {
        if (CanUseAbility(abilityId) != CanUseCondition.CanUse)
        {
            return;
        }

        // Instant casts start now and do not disturb the running ability or the queue.
        if (IsAbilityInstant(abilityId))
        {
            ActivateAbility(abilityId, idOrPosition, true, caster);
            return;
        }

        // Non-instant casts always queue first. If interruption is blocked, the cast waits until
        // the CanInterruptActiveAbility setter releases it.
        _queuedAbilities.Enqueue(Tuple.Create(abilityId, idOrPosition, caster));

        if (CanInterruptActiveAbility)
        {
            InterruptActiveAbility();
        }
    }

    /// <summary>
    /// True only while a non-instant ability is active and nothing is queued to replace it. Instant
    /// casts do not count.
    /// </summary>
    public bool UsingAbility
    {
        get
        {
            if (_activeAbility.Cleared)
            {
                return false;
            }

            if (_queuedAbilities.Count > 0)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Is true until all effects expire
    /// </summary>
    public bool EffectPending
    {
        get; private set;
    }

    /// <summary>
    /// Interrupts the ability, but it may not happen immediately
    /// </summary>
    public void Interrupt()
    {
        _queuedAbilities.Clear();
        if (CanInterruptActiveAbility)
        {
            InterruptActiveAbility();
        }
        else
        {
            _interruptRequested = true;
        }
    }

    /// <summary>
    /// Unlike Interrupt, this ignores interruption blocking. It cancels the active ability, all
    /// instant casts, queued casts and the latest cast's subscriptions.
    /// </summary>
    public void ForceInterrupt()
    {
        _activeAbility.Clear();

        foreach (var pair in _activeInstantAbilities)
        {
            pair.Value.Dispose();
        }
        _activeInstantAbilities.Clear();

        // _instantDisposables is disposed and replaced with a fresh container, so later instant
        // casts can still register their completion.
        if (_instantDisposables != null)
        {
            _instantDisposables.Dispose();
        }
        _instantDisposables = new CompositeDisposable();

        _queuedAbilities.Clear();

        if (_mostRecentAbilityDisposables != null)
        {
            _mostRecentAbilityDisposables.Dispose();
            _mostRecentAbilityDisposables = null;
        }

        EffectPending = false;
        _interruptRequested = false;
        // Writes the field directly rather than the setter, so no queued work is started; the
        // queue is already empty at this point.
        _canInterruptActiveAbility = true;
    }

    /// <summary>
    /// OnReady is raised once at the end of Initialize. Subscribers attached after that moment see
    /// only later raises.
    /// </summary>
    public IObservable<Unit> WhenReady()
    {
        return Observable.FromEvent(
            e => OnReady += e,
            e => OnReady -= e
        );
    }

    private event Action OnReady;

    public IObservable<string> ObserveAbilityUsed()
    {
        return Observable.FromEvent<string>(
            e => OnAbilityUsed += e,
            e => OnAbilityUsed -= e
        );
    }

    private event Action<string> OnAbilityUsed;

    public bool AllowAbilityUse
    {
        get
        {
            return _allowAbilityUse;
        }
        // Disabling ability use also interrupts the current ability, or defers the interrupt if
        // blocked. Re-enabling starts nothing by itself.
        set
        {
            if (_allowAbilityUse == value)
            {
                return;
            }

            _allowAbilityUse = value;

            if (!_allowAbilityUse)
            {
                Interrupt();
            }
        }
    }

    /// <summary>
    /// Called on each spawn through Entity.OnInitialized. It rebuilds the per-spawn containers that
    /// Despawn disposed.
    /// </summary>
    private void Initialize(object entityParameters)
    {
        _disposables = new CompositeDisposable();
        _instantDisposables = new CompositeDisposable();

        EffectPending = false;
        _interruptRequested = false;

        // Death handling runs only on the authority side. Interruptibility is forced on first, so
        // the death interrupt is not deferred by an interruptDelay.
        if (Entity.HasAuthority && EntityHealth.IsAlive())
        {
            EntityHealth.GetHealthChangedObservable().Subscribe(message =>
            {
                if (message.EntityHealth.IsDead)
                {
                    if (!CanInterruptActiveAbility)
                    {
                        CanInterruptActiveAbility = true;
                    }

                    Interrupt();
                }
            }).AddTo(_disposables);
        }

        // For turrets, the animators found in OnInject are replaced by the turret's own, falling
        // back to components on the turret's transform. Unlike OnInject, null results are stored
        // too.
        _turret = GetComponent<ITurret>();
        if (!_turret.IsNull())
        {
            var unitAnimator = (_turret as Turret).UnitAnimator;
            if (unitAnimator.IsNull())
            {
                unitAnimator = (_turret as Turret).transform.GetComponent<IUnitAnimator>();
            }
            _verifiedUnitAnimator = unitAnimator;

            var animator = (_turret as Turret).Animator;
            if (animator.IsNull())
            {
                animator = (_turret as Turret).transform.GetComponent<Animator>();
            }
            _verifiedAnimator = animator;
        }

        Functional.SafeEvaluate(OnReady);
    }

    /// <summary>
    /// Runs on despawn. Dispose everything owned by this spawn and clear equips, queue and
    /// cooldowns so a respawn starts fresh.
    /// </summary>
    private void Despawn()
    {
        _activeAbility.Clear();
        _cooldownMultiplier = 1f;
        _outgoingDamageMultiplier = 1f;
        _incomingDamageMultiplier = 1f;
        _outgoingDamageAdder = 0f;

        foreach (var pair in _activeInstantAbilities)
        {
            pair.Value.Dispose();
        }
        _activeInstantAbilities.Clear();

        if (_instantDisposables != null)
        {
            _instantDisposables.Dispose();
        }

        _equippedAbilityIds.Clear();
        _queuedAbilities.Clear();
        _cooldowns.Clear();

        if (_disposables != null)
        {
            _disposables.Dispose();
        }

        if (_mostRecentAbilityDisposables != null)
        {
            _mostRecentAbilityDisposables.Dispose();
            _mostRecentAbilityDisposables = null;
        }
    }

    /// <summary>
    /// Setting it to true releases pending work: a deferred interrupt request or a queued cast runs
    /// InterruptActiveAbility right away.
    /// </summary>
    private bool CanInterruptActiveAbility
    {
        get
        {
            return _canInterruptActiveAbility;
        }
        set
        {
            _canInterruptActiveAbility = value;

            if (_canInterruptActiveAbility)
            {
                if (_interruptRequested || _queuedAbilities.Count > 0)
                {
                    _interruptRequested = false;
                    InterruptActiveAbility();
                }
            }
        }
    }

    /// <summary>
    /// Clears the active ability first, so its own id no longer blocks CanUseAbility. Then it
    /// dequeues until one cast passes; casts that fail are dropped, and only the first usable one
    /// starts.
    /// </summary>
    private void InterruptActiveAbility()
    {
        _activeAbility.Clear();

        while (_queuedAbilities.Count > 0)
        {
            var targetted = _queuedAbilities.Dequeue();
            // The dequeued entry has already left the queue, so the queue check in CanUseAbility
            // does not reject it.
            if (CanUseAbility(targetted.Item1) != CanUseCondition.CanUse)
            {
                continue;
            }

            ActivateAbility(targetted.Item1, targetted.Item2, false, targetted.Item3);
            break;
        }
    }


    /// <summary>
    /// Only abilities of type Emote are handled. Emotes bypass cooldowns, energy and effects, and
    /// are recorded with target 0.
    /// </summary>
    public void ActivateEmote(string abilityId, bool opponent = false)
    {
        var abilityData = GetAbilityData(abilityId);
        if (abilityData.abilityType != AbilityType.Emote)
        {
            return;
        }

        if (!opponent)
        {
            (BattleGameState as BattleGameState).LocalHudHeroPanel.UseEmote(abilityId);

            // In single player, the local emote also raises _onEmoteUsed for subscribers of
            // GetEmoteUsedObservable.
            if (CurrentMatchParameters.SinglePlayer)
            {
                Functional.SafeEvaluate(_onEmoteUsed);
            }
        }
        else
        {
            (BattleGameState as BattleGameState).OpponentHudHeroPanel.UseEmote(abilityId);
        }


        BatchManager.RecordAbility(Entity.Identifier, abilityId, 0);
    }


    public bool PlayerEmotedInAIMatch = false;
    private event Action _onEmoteUsed;

    public IObservable<Unit> GetEmoteUsedObservable()
    {
        return Observable.FromEvent(e => _onEmoteUsed += e, e => _onEmoteUsed -= e);
    }

    /// <summary>
    /// Carries out a cast on the authority side. It spends energy, starts the cooldown, records it,
    /// plays the animation, spawns effects, and finally raises OnAbilityUsed.
    /// </summary>
    private void ActivateAbility(string abilityId, IdentifierOrPosition targetIdOrPosition, bool instant, IGameUnit caster)
    {
        if (!Entity.HasAuthority)
        {
            return;
        }

        var abilityData = GetAbilityData(abilityId);
        if (abilityData.abilityType == AbilityType.Emote)
        {
            return;
        }

        // The target unit may resolve to null. The position still falls back to the explicit point
        // or the default forward point.
        var targetedGameUnit = GetTargetted(targetIdOrPosition.Identifier);
        var targetPosition = GetTargettedPosition(targetIdOrPosition, 0);

        if (abilityData.energyCost > 0)
        {
            EnergyTracker.UseEnergy(abilityData.energyCost);
        }

        // The cooldown end is stored as an absolute time. Example: a cooldown of 3, multiplier 0.5
        // and time 10 gives 11.5.
        if (abilityData.cooldown != null)
        {
            _cooldowns[abilityId] = Time.time + abilityData.cooldown.Value * _cooldownMultiplier;
        }

        this.BatchManager.RecordAbility(this.Entity.Identifier, abilityId, targetedGameUnit.IsAlive() ? targetedGameUnit.UniqueIdentifier._Data : (UInt16)0);

        // Only a non-instant cast cancels the previous cast's subscriptions, so an instant ability
        // never cuts off a running one.
        if (_mostRecentAbilityDisposables != null && !instant)
        {
            _mostRecentAbilityDisposables.Dispose();
        }

        var disposables = new CompositeDisposable();
        _mostRecentAbilityDisposables = disposables;

        var playerActionAnimation = false;


        // For movers, any ability other than BasicAttack or Dynamic restarts the scaled cooldown
        // of every basic attack already tracked in _cooldowns.
        if (GetComponent<IMover>().IsAlive())
        {
            if (abilityData.abilityType != AbilityType.BasicAttack && abilityData.abilityType != AbilityType.Dynamic)
            {
                foreach (var pair in new Dictionary<string, float>(_cooldowns))
                {
                    var key = pair.Key;
                    var loopAbilityData = GetAbilityData(key);

                    if (loopAbilityData.abilityType == AbilityType.BasicAttack)
                    {
                        if (loopAbilityData.cooldown != null)
                        {
                            _cooldowns[key] = Time.time + loopAbilityData.cooldown.Value * _cooldownMultiplier;
                        }
                    }
                }
            }

            // For ids containing that text, a basic attack fires the Action0 trigger directly.
            // playerActionAnimation then skips PlayActionClip below.
            if (abilityData.abilityId.Contains("delilah"))
            {
                if (abilityData.abilityType == AbilityType.BasicAttack)
                {
                    if (!_verifiedUnitAnimator.IsNull())
                    {
                        if (!_verifiedAnimator.IsNull())
                        {
                            _verifiedAnimator.SetTrigger("Action0");
                            playerActionAnimation = true;
                        }
                    }
                }
            }
        }
        else if (!_turret.IsNull())
        {
            // Turrets fire Action0 but leave playerActionAnimation false, so PlayActionClip is
            // also awaited for them.
            if (!_verifiedUnitAnimator.IsNull())
            {
                if (!_verifiedAnimator.IsNull())
                {
                    _verifiedAnimator.SetTrigger("Action0");
                }
            }
        }

        // The cast counts as finished when every observable in waitList has completed. whenAllDone
        // then frees the instant slot or the ActiveAbility.
        var waitList = new List<IObservable<Unit>>();

        Action whenAllDone;

        if (instant)
        {
            // CanUseAbility has already rejected an id still present here, so Add does not meet a
            // duplicate key.
            _activeInstantAbilities.Add(abilityId, _instantDisposables);
            whenAllDone = () => {
                _activeInstantAbilities.Remove(abilityId);
            };
        }
        else
        {
            // The ActiveAbility takes ownership of this cast's disposables, so clearing it cancels
            // the animation wait, the interrupt block and the completion callback.
            _activeAbility.Initialize(abilityId, disposables);
            if (!playerActionAnimation)
            {
                waitList.Add(_verifiedUnitAnimator.PlayActionClip(abilityData.animation));
            }

            if (abilityData.interruptDelay != null)
            {
                waitList.Add(BlockInterruption(abilityData.interruptDelay.Value));
            }
            whenAllDone = () => {
                _activeAbility.Clear();
            };
        }

        // The caster hotspot is resolved once and shared by all effects of this cast.
        if (abilityData.abilityEffects != null && abilityData.abilityEffects.Count > 0)
        {
            var casterHotspotLocation = HotspotLocator.GetHotspotLocation(this.HotspotSource, abilityData.casterHotspot, this.transform.position);

            var effectsList = new List<IObservable<Unit>>();
            if (abilityData.targetingType == TargetingType.RandomHotspot)
            {
                // Requests one random hotspot per effect; effect i uses randomHotspots[i] as both
                // target location and target hotspot.
                var randomHotspots = HotspotLocator.GetRandomHotspotLocations(this.HotspotSource, abilityData.abilityId, abilityData.abilityEffects.Count).ToList();
                var accumulatedDelay = 0f;
                var accumulatedDuration = 0f;

                for (var i = 0; i < abilityData.abilityEffects.Count; i++)
                {
                    // For the last effect, a timer clears EffectPending after the summed delays
                    // and durations plus 0.1 s. Example: delays 0 and 0.5 with durations 2 and
                    // none give 2.6 s. Earlier effects set it true; a single-effect ability never
                    // sets it in this loop.
                    if (i == abilityData.abilityEffects.Count - 1)
                    {
                        accumulatedDelay += abilityData.abilityEffects[i].delay;
                        var duration = abilityData.abilityEffects[i].effectDuration;
                        accumulatedDuration += duration.HasValue ? duration.Value : 0f;

                        TimerManager.ObserveAfter(accumulatedDelay + accumulatedDuration + 0.1f).Subscribe(_ =>
                        {
                            EffectPending = false;
                        }).AddTo(_disposables);
                    }
                    else
                    {

                        accumulatedDelay += abilityData.abilityEffects[i].delay;
                        var duration = abilityData.abilityEffects[i].effectDuration;
                        accumulatedDuration += duration.HasValue ? duration.Value : 0f;
                        EffectPending = true;
                    }

                    var deployTime = abilityData.abilityEffects[i].deployTime;
                    var effectDuration = abilityData.abilityEffects[i].effectDuration;

                    // The caster falls back to this entity when the given caster is missing or
                    // dead. A missing or dead target is sent as identifier 0.
                    var parameters = new AbilityEffectParameters(abilityId, i)
                    {
                        Team = Team,
                        CasterId = caster.IsAlive() && !caster.IsDead ? caster.UniqueIdentifier : Entity.Identifier,
                        TargetId = (targetedGameUnit.IsAlive() && !targetedGameUnit.IsDead) ? targetedGameUnit.UniqueIdentifier : new UniqueIdentifier(0),
                        TargetLocation = randomHotspots[i],
                        CasterHotspotLocation = casterHotspotLocation,
                        TargetHotspotLocation = randomHotspots[i],
                        OutgoingDamageMultiplier = EffectiveOutgoingDamageMultiplier(abilityData, targetedGameUnit),
                        OutgoingDamageAdder = EffectiveOutgoingDamageAdder(abilityData, targetedGameUnit),
                        DeployTime = deployTime.HasValue ? deployTime.Value : 0f,
                        DestroyOnCasterMove = false,
                        EffectDuration = effectDuration.HasValue ? effectDuration.Value : 0f
                    };

                    effectsList.Add(SpawnEffect(parameters));
                }
            }
            else
            {

                var accumulatedDelay = 0f;
                var accumulatedDuration = 0f;

                for (var i = 0; i < abilityData.abilityEffects.Count; i++)
                {
                    if (i == abilityData.abilityEffects.Count - 1)
                    {
                        accumulatedDelay += abilityData.abilityEffects[i].delay;
                        var duration = abilityData.abilityEffects[i].effectDuration;
                        accumulatedDuration += duration.HasValue ? duration.Value : 0f;

                        TimerManager.ObserveAfter(accumulatedDelay + accumulatedDuration + 0.1f).Subscribe(_ =>
                        {
                            EffectPending = false;
                        }).AddTo(_disposables);
                    }
                    else
                    {

                        accumulatedDelay += abilityData.abilityEffects[i].delay;
                        var duration = abilityData.abilityEffects[i].effectDuration;
                        accumulatedDuration += duration.HasValue ? duration.Value : 0f;
                        EffectPending = true;
                    }


                    var angleOffset = abilityData.abilityEffects[i].angleOffset;
                    var deployTime = abilityData.abilityEffects[i].deployTime;
                    var effectDuration = abilityData.abilityEffects[i].effectDuration;

                    // Takes this branch only when an angle offset is set and nonzero. The effect
                    // then aims at the base target point rotated about the caster.
                    if (angleOffset != null && (angleOffset != 0.0f || angleOffset == null))
                    {
                        var offsetTargetPosition = GetTargettedPosition(targetIdOrPosition, angleOffset.Value);

                        var parameters = new AbilityEffectParameters(abilityId, i)
                        {
                            Team = Team,
                            CasterId = caster.IsAlive() && !caster.IsDead ? caster.UniqueIdentifier : Entity.Identifier,
                            TargetId = (targetedGameUnit.IsAlive() && !targetedGameUnit.IsDead) ? targetedGameUnit.UniqueIdentifier : new UniqueIdentifier(0),
                            TargetLocation = offsetTargetPosition,
                            CasterHotspotLocation = casterHotspotLocation,
                            TargetHotspotLocation = offsetTargetPosition,
                            OutgoingDamageMultiplier = EffectiveOutgoingDamageMultiplier(abilityData, targetedGameUnit),
                            OutgoingDamageAdder = EffectiveOutgoingDamageAdder(abilityData, targetedGameUnit),
                            DeployTime = deployTime.HasValue ? deployTime.Value : 0f,
                            DestroyOnCasterMove = false,
                            EffectDuration = effectDuration.HasValue ? effectDuration.Value : 0f
                        };
                        effectsList.Add(SpawnEffect(parameters));
                    }
                    else
                    {
                        var effectTargetPosition = targetPosition;
                        // Without an offset, the target hotspot is taken from the live target
                        // unit, or falls back to the target position.
                        var targetHotspotLocation = targetedGameUnit.IsAlive() ? HotspotLocator.GetHotspotLocation(targetedGameUnit, abilityData.targetHotspot, effectTargetPosition) : effectTargetPosition;

                        var parameters = new AbilityEffectParameters(abilityId, i)
                        {
                            Team = Team,
                            CasterId = caster.IsAlive() && !caster.IsDead ? caster.UniqueIdentifier : Entity.Identifier,
                            TargetId = (targetedGameUnit.IsAlive() && !targetedGameUnit.IsDead) ? targetedGameUnit.UniqueIdentifier : new UniqueIdentifier(0),
                            TargetLocation = effectTargetPosition,
                            CasterHotspotLocation = casterHotspotLocation,
                            TargetHotspotLocation = targetHotspotLocation,
                            OutgoingDamageMultiplier = EffectiveOutgoingDamageMultiplier(abilityData, targetedGameUnit),
                            OutgoingDamageAdder = EffectiveOutgoingDamageAdder(abilityData, targetedGameUnit),
                            DeployTime = deployTime.HasValue ? deployTime.Value : 0f,
                            DestroyOnCasterMove = false,
                            EffectDuration = effectDuration.HasValue ? effectDuration.Value : 0f
                        };
                        effectsList.Add(SpawnEffect(parameters));
                    }
                }
            }
            // Concat subscribes to each effect's observable only after the previous one completes,
            // so effects run one after another, not in parallel.
            waitList.Add(Observable.Concat(effectsList));
        }

        if (instant)
        {
            // Instant completions live in the shared instant container. Non-instant ones live in
            // this cast's container, so interrupting the cast cancels its callback.
            Observable.WhenAll(waitList).Subscribe(_ =>
            {
                whenAllDone.Invoke();
            }).AddTo(_instantDisposables);
        }
        else
        {
            Observable.WhenAll(waitList).Subscribe(_ =>
            {
                whenAllDone.Invoke();
            }).AddTo(disposables);
        }

        // OnAbilityUsed fires as soon as the cast starts, not when it finishes.
        AbilityActivated_Internal(abilityId);

        if (abilityData.abilityType == AbilityType.BasicAttack)
        {
            if (targetedGameUnit.IsAlive())
            {
                this.AbilityUtility.ReportBasicAttack(targetedGameUnit.UniqueIdentifier._Data);
            }
            else
            {
                this.AbilityUtility.ReportBasicAttack((UInt16)0);
            }
        }
    }

    /// <summary>
    /// Replays a cast reported for a unit whose authority is elsewhere. It starts the cooldown,
    /// plays the clip and reports basic attacks, but spawns no effects.
    /// </summary>
    public void AbilityActivated_ReceivingSide(string abilityId, UInt16 targetId)
    {
        var abilityData = GetAbilityData(abilityId);

        if (!this.CurrentMatchParameters.SinglePlayer && abilityData.abilityType == AbilityType.Emote)
        {
            (BattleGameState as BattleGameState).OpponentHudHeroPanel.UseEmote(abilityId);
            return;
        }

        if (abilityData.cooldown != null)
        {
            // The cooldown is stored under the id with its trailing digits removed, so a leveled
            // id maps to the same entry. Example: "slash3" is stored as "slash".
            var abilityZeroLevel = GetAbilityZeroLevel(abilityId);
            _cooldowns[abilityZeroLevel] = Time.time + abilityData.cooldown.Value * _cooldownMultiplier;
        }

        var animation = abilityData.animation;
        // Without an animation, only the basic-attack report is made, and OnAbilityUsed is not
        // raised.
        if (string.IsNullOrEmpty(animation))
        {
            if (abilityData.abilityType == AbilityType.BasicAttack)
            {
                this.AbilityUtility.ReportBasicAttack(targetId);
            }

            return;
        }
        if (_verifiedUnitAnimator.IsNull())
        {
            Debug.LogError("_verifiedUnitAnimator is Null!");
            if (abilityData.abilityType == AbilityType.BasicAttack)
            {
                this.AbilityUtility.ReportBasicAttack(targetId);
            }
            return;
        }
        _verifiedUnitAnimator.PlayActionClip_ReceivingSide(animation);

        AbilityActivated_Internal(abilityId);

        if (abilityData.abilityType == AbilityType.BasicAttack)
        {
            this.AbilityUtility.ReportBasicAttack(targetId);
        }
    }

    /// <summary>
    /// Strips trailing digits one at a time until the last character is not a digit. Example:
    /// "bolt12" becomes "bolt1", then "bolt".
    /// </summary>
    private string GetAbilityZeroLevel(string abilityId)
    {
        var abilityZeroLevel = abilityId;
        var lastLevelString = abilityZeroLevel.Substring(abilityZeroLevel.Length - 1, 1);
        var lastLevelInt = -1;

        while (Int32.TryParse(lastLevelString, out lastLevelInt))
        {
            abilityZeroLevel = abilityZeroLevel.Remove(abilityZeroLevel.Length - 1, 1);
            lastLevelString = abilityZeroLevel.Substring(abilityZeroLevel.Length - 1, 1);
        }

        return abilityZeroLevel;
    }

    private void AbilityActivated_Internal(string abilityId)
    {
        Functional.SafeEvaluate(OnAbilityUsed, abilityId);
    }

    /// <summary>
    /// Returns the outgoing multiplier only for BasicAttack or Dynamic abilities whose target is
    /// null or of a type not ignored. Otherwise it returns 1. Example: with IgnoreHero set, a Hero
    /// target gets 1.
    /// </summary>
    private float EffectiveOutgoingDamageMultiplier(AbilityData abilityData, IGameUnit targetUnit)
    {
        bool activeUponBasicAttack = abilityData.abilityType == AbilityType.BasicAttack || abilityData.abilityType == AbilityType.Dynamic;
        bool satisfiesTarget = targetUnit == null || (!OutgoingDamageMultiplier_IgnoreStructure && targetUnit.UnitType == UnitType.Structure || !OutgoingDamageMultiplier_IgnoreHero && targetUnit.UnitType == UnitType.Hero || !OutgoingDamageMultiplier_IgnoreAir && targetUnit.UnitType == UnitType.Air || !OutgoingDamageMultiplier_IgnoreGround && targetUnit.UnitType == UnitType.Ground);

        if (activeUponBasicAttack && satisfiesTarget)
        {
            return OutgoingDamageMultiplier;
        }
        else
        {
            return 1F;
        }
    }

    /// <summary>
    /// Same rule as the multiplier, using the adder's own ignore flags, with 0 as the neutral
    /// value.
    /// </summary>
    private float EffectiveOutgoingDamageAdder(AbilityData abilityData, IGameUnit targetUnit)
    {
        bool activeUponBasicAttack = abilityData.abilityType == AbilityType.BasicAttack || abilityData.abilityType == AbilityType.Dynamic;
        bool satisfiesTarget = targetUnit == null || (!OutgoingDamageAdder_IgnoreStructure && targetUnit.UnitType == UnitType.Structure || !OutgoingDamageAdder_IgnoreHero && targetUnit.UnitType == UnitType.Hero || !OutgoingDamageAdder_IgnoreAir && targetUnit.UnitType == UnitType.Air || !OutgoingDamageAdder_IgnoreGround && targetUnit.UnitType == UnitType.Ground);

        if (activeUponBasicAttack && satisfiesTarget)
        {
            return OutgoingDamageAdder;
        }
        else
        {
            return 0f;
        }
    }

    /// <summary>
    /// Returns a cold observable that spawns one effect entity and emits once and completes when
    /// the effect's Activate emits. Disposing it stops that emission.
    /// </summary>
    private IObservable<Unit> SpawnEffect(AbilityEffectParameters parameters)
    {
        var targettedUnit = GetTargetted(parameters.TargetId);
        var abilityData = GetAbilityData(parameters.AbilityID);
        var effectData = abilityData.abilityEffects[parameters.EffectIndex];

        // hideModel has the form "index,seconds". The model at that index is hidden and re-shown
        // after that many seconds if the entity still exists, with the timer held in _disposables.
        if (!string.IsNullOrEmpty(effectData.hideModel) && effectData.hideModel.Contains(","))
        {
            var splitString = effectData.hideModel.Split(',');
            var modelIndex = int.Parse(splitString[0]);
            var hideTime = float.Parse(splitString[1]);

            if (this.Entity.IsAlive())
            {
                var entityUnit = this.Entity as Entity;
                GameObject model = entityUnit.ModelsByIndex[modelIndex];

                model.SetActive(false);
                this.TimerManager.ObserveAfter(hideTime).Subscribe(_ =>
                {
                    if (this.Entity.IsAlive())
                    {
                        model.SetActive(true);
                    }
                }).AddTo(_disposables);
            }
        }

        var delay = effectData.delay;

        // Multiplayer spawns the effect locally with a fresh identifier and records the spawn for
        // the batch. Single player uses EntityManager.InstantiateNetwork with serialized
        // parameters.
        var multiPlayerSpawning = !this.CurrentMatchParameters.SinglePlayer;

        if (multiPlayerSpawning)
        {
            // Delays below 0.0001 s count as zero. Here the spawn position is computed when
            // SpawnEffect is called, not when Concat later subscribes.
            if (delay < 0.0001f)
            {
                var position = CalculateEffectSpawnLocation(effectData, targettedUnit, parameters.TargetLocation);

                return Observable.Create<Unit>(observer =>
                {
                    var disposable = new CompositeDisposable();

                    var id = new UniqueIdentifier();

                    // The spawn is recorded before local instantiation, with the caster's yaw as
                    // the only rotation.
                    this.BatchManager.RecordEffectSpawn(id, effectData.prefab, position, Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0), parameters.AbilityID, parameters.EffectIndex, parameters.CasterId._Data, parameters.TargetId._Data, parameters.TargetLocation);

                    var obj = this.ResourceManager.LoadAsset(effectData.prefab);

                    var obj2 = obj as GameObject;
                    if (obj2.IsNull() || obj2.GetComponent<Entity>().IsNull())
                    {
                        Debug.LogError("Prefab not found!");
                    }

                    var go = this.UnityObjectManager.Instantiate(obj, position, Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0));

                    var entity = go.GetComponent<Entity>();
                    entity.Identifier = id;
                    // The effect is owned by the authority of the local team, not by this entity's
                    // own authority id.
                    entity.AuthorityId = this.BattleState.AuthorityIdForTeam(this.BattleGameState.LocalTeam);

                    entity.Initialize(parameters);

                    var ae = entity.GetComponent<IAbilityEffect>();
                    ae.Activate().Subscribe(_ =>
                    {
                        // Guards against emitting after the subscriber disposed the effect's
                        // observable.
                        if (!disposable.IsDisposed)
                        {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        }
                    }).AddTo(disposable);
                    return disposable;
                });
            }

            // With a delay, the spawn position is computed only when the timer fires, so a moving
            // target is followed until then.
            var whenTimeout = this.TimerManager.ObserveAfter(delay);
            return whenTimeout.SelectMany(_ =>
            {
                var position = CalculateEffectSpawnLocation(effectData, targettedUnit, parameters.TargetLocation);

                return Observable.Create<Unit>(observer =>
                {
                    var disposable = new CompositeDisposable();

                    var id = new UniqueIdentifier();

                    this.BatchManager.RecordEffectSpawn(id, effectData.prefab, position, Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0), parameters.AbilityID, parameters.EffectIndex, parameters.CasterId._Data, parameters.TargetId._Data, parameters.TargetLocation);

                    var obj = this.ResourceManager.LoadAsset(effectData.prefab);

                    var obj2 = obj as GameObject;
                    if (obj2.IsNull() || obj2.GetComponent<Entity>().IsNull())
                    {
                        Debug.LogError("Prefab not found!");
                    }

                    var go = this.UnityObjectManager.Instantiate(obj, position, Quaternion.Euler(0, this.transform.rotation.eulerAngles.y, 0));

                    var entity = go.GetComponent<Entity>();
                    entity.Identifier = id;
                    entity.AuthorityId = this.BattleState.AuthorityIdForTeam(this.BattleGameState.LocalTeam);

                    entity.Initialize(parameters);

                    var ae = entity.GetComponent<IAbilityEffect>();
                    ae.Activate().Subscribe(__ =>
                    {
                        if (!disposable.IsDisposed)
                        {
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        }
                    }).AddTo(disposable);
                    return disposable;
                });
            });
        }
        else
        {
            if (delay < 0.0001f)
            {
                var prefab = effectData.prefab;
                var position = CalculateEffectSpawnLocation(effectData, targettedUnit, parameters.TargetLocation);

                // Position and yaw are captured before subscription; the spawned effect is placed
                // at y = 0 with yaw-only rotation.
                var rotation = this.transform.rotation;
                var positionX = position.x;
                var positionZ = position.z;
                var rotationY = rotation.eulerAngles.y;

                return Observable.Create<Unit>(observer =>
                {
                    var disposable = new CompositeDisposable();

                    var position2 = new Vector3(positionX, 0, positionZ);
                    var rotation2 = Quaternion.Euler(0, rotationY, 0);

                    var networkData = EntityParametersUtility.CreateAbilityEffectNetworkData(parameters);

                    this.EntityManager.InstantiateNetwork(prefab, position2, rotation2, true, this.BattleState.AuthorityIdForTeam(this.BattleGameState.LocalTeam), networkData).Subscribe(entity =>
                    {
                        var ae = entity.GetComponent<IAbilityEffect>();
                        ae.Activate().Subscribe(_ =>
                        {
                            if (!disposable.IsDisposed)
                            {
                                observer.OnNext(Unit.Default);
                                observer.OnCompleted();
                            }
                        }).AddTo(disposable);
                    });
                    return disposable;
                });
            }

            // The delayed single-player path mirrors the one above but takes position and rotation
            // when the timer fires.
            var whenTimeout = this.TimerManager.ObserveAfter(delay);
            return whenTimeout.SelectMany(_ =>
            {
                var prefab = effectData.prefab;
                var position = CalculateEffectSpawnLocation(effectData, targettedUnit, parameters.TargetLocation);

                var rotation = this.transform.rotation;
                var positionX = position.x;
                var positionZ = position.z;
                var rotationY = rotation.eulerAngles.y;

                return Observable.Create<Unit>(observer =>
                {
                    var disposable = new CompositeDisposable();

                    var position2 = new Vector3(positionX, 0, positionZ);
                    var rotation2 = Quaternion.Euler(0, rotationY, 0);

                    var networkData = EntityParametersUtility.CreateAbilityEffectNetworkData(parameters);

                    this.EntityManager.InstantiateNetwork(prefab, position2, rotation2, true, this.BattleState.AuthorityIdForTeam(this.BattleGameState.LocalTeam), networkData).Subscribe(entity =>
                    {
                        var ae = entity.GetComponent<IAbilityEffect>();
                        ae.Activate().Subscribe(__ =>
                        {
                            if (!disposable.IsDisposed)
                            {
                                observer.OnNext(Unit.Default);
                                observer.OnCompleted();
                            }
                        }).AddTo(disposable);
                    });
                    return disposable;
                });
            });
        }
    }

    /// <summary>
    /// Self uses the caster's position. Target uses the live target's current position, else the
    /// given position. TargetPosition and CasterDeath use the given position, and any other value
    /// throws NotSupportedException.
    /// </summary>
    private Vector3 CalculateEffectSpawnLocation(AbilityEffectData effectData, IGameUnit target, Vector3 targetPosition)
    {
        if (effectData.spawnLocation == EffectSpawnLocation.Self)
        {
            return transform.position;
        }
        else if (effectData.spawnLocation == EffectSpawnLocation.Target)
        {
            if (target.IsAlive())
            {
                return target.GetPosition();
            }
            return targetPosition;
        }
        else if (effectData.spawnLocation == EffectSpawnLocation.TargetPosition)
        {
            return targetPosition;
        }
        else if (effectData.spawnLocation == EffectSpawnLocation.CasterDeath)
        {
            return targetPosition;
        }

        throw new NotSupportedException("EFfectSpawnLocation." + effectData.spawnLocation + " not supported");
    }

    /// <summary>
    /// Concat subscribes to enableInterruption only after disableInterruption completes. The timer
    /// then sets CanInterruptActiveAbility back to true, and through that setter starts any queued
    /// cast or deferred interrupt.
    /// </summary>
    private IObservable<Unit> BlockInterruption(float duration)
    {
        var disableInterruption = Observable.Just(() => { CanInterruptActiveAbility = false; });
        var enableInterruption = TimerManager.ObserveAfter(duration).Do(_ => { CanInterruptActiveAbility = true; });
        return Observable.Concat(disableInterruption, enableInterruption);
    }

    private Team Team
    {
        // Entities without an EntityTeam component count as Team.None.
        get { return EntityTeam.IsNull() ? Team.None : EntityTeam.Team; }
    }

    private bool IsDead
    {
        // Entities without health are never treated as dead.
        get { return EntityHealth.IsNull() ? false : EntityHealth.IsDead; }
    }

    /// <summary>
    /// Loads the ability table lazily on first use and keeps it for later lookups.
    /// </summary>
    private AbilityData GetAbilityData(string abilityId)
    {
        if (_abilityDataTable.IsNull())
        {
            _abilityDataTable = this.DataTableManager.GetCachedTable<AbilityDataTable>("DataFiles/abilityData.json");
        }
        return _abilityDataTable.GetValue(abilityId);
    }

    /// <summary>
    /// Picks a base point: a live target unit, else an explicit position, else MaxRange straight
    /// ahead. It then rotates that point about the caster around the Y axis by the negated angle in
    /// degrees.
    /// </summary>
    private Vector3 GetTargettedPosition(IdentifierOrPosition idOrPosition, float angleOffset)
    {
        var source = transform.position;
        var targetedPosition = source + transform.forward * MaxRange;

        if (idOrPosition.Identifier.IsAlive())
        {
            var unit = GetTargetted(idOrPosition.Identifier);
            if (unit.IsAlive())
            {
                targetedPosition = unit.GetPosition();
            }
        }
        else if (idOrPosition.Position != null)
        {
            targetedPosition = idOrPosition.Position.Value;
        }

        // Apply angle offset
        if (angleOffset < 0.0001f && angleOffset > -0.0001f)
        {
            return targetedPosition;
        }

        var originalVec = targetedPosition - source;
        var normalizedVec = new Vector3(0, originalVec.y, 0);
        // Example: a vector of (0, 0, 10) with a 90-degree offset gives radians of -π/2, so x = 0
        // - (-1 × 10) = 10 and z = 0, giving (10, 0, 0). Height is kept.
        var radianAngle = -angleOffset * Mathf.PI / 180;
        normalizedVec.x = Mathf.Cos(radianAngle) * originalVec.x - Mathf.Sin(radianAngle) * originalVec.z;
        normalizedVec.z = Mathf.Sin(radianAngle) * originalVec.x + Mathf.Cos(radianAngle) * originalVec.z;
        return source + normalizedVec;
    }

    /// <summary>
    /// Returns null for a null identifier or for a unit that is not found or not alive, so callers
    /// test only the result.
    /// </summary>
    private IGameUnit GetTargetted(UniqueIdentifier targetId)
    {
        if (targetId.IsNull())
        {
            return null;
        }

        var unit = EntityManager.FindEntity<IGameUnit>(targetId);
        if (!unit.IsAlive())
        {
            return null;
        }

        return unit;
    }

    /// <summary>
    /// Holds either a unit identifier or a world position. Each setter clears the other, so at most
    /// one is set at a time.
    /// </summary>
    private class IdentifierOrPosition
    {
        private UniqueIdentifier _identifier;
        private Vector3? _position;

        public IdentifierOrPosition(UniqueIdentifier id)
        {
            Identifier = id;
        }

        public IdentifierOrPosition(Vector3 position)
        {
            Position = position;
        }

        public UniqueIdentifier Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                _identifier = value;
                _position = null;
            }
        }

        public Vector3? Position
        {
            get
            {
                return _position;
            }
            set
            {
                _identifier = null;
                _position = value;
            }
        }

        /// <summary>
        /// Prints both fields, writing null for whichever is unset.
        /// </summary>
        public override string ToString()
        {
            var identifierString = _identifier.IsNull() ? "null" : _identifier.ToString();
            var positionString = _position == null ? "null" : _position.Value.ToString();
            return "{_identifier: " + identifierString + ", _position: " + positionString + "}";
        }
    }

    /// <summary>
    /// Cleared means no disposable is held. Clear disposes the cast's container, which cancels its
    /// pending waits, and then forgets the id.
    /// </summary>
    private class ActiveAbility
    {
        private string _abilityId;
        private IDisposable _disposable;

        public bool Cleared             { get { return _disposable == null; } }

        public string AbilityId         { get { return _abilityId; } }

        /// <summary>
        /// Overwrites the current id and disposable without disposing the previous one.
        /// </summary>
        public void Initialize(string abilityId, IDisposable disposable)
        {
            _abilityId = abilityId;
            _disposable = disposable;
        }

        public void Clear()
        {
            _abilityId = null;
            if (_disposable != null)
            {
                _disposable.Dispose();
                _disposable = null;
            }
        }
    }
}
