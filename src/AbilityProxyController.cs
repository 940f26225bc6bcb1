/*
 * Fans one ability-controller interface out to a list of IAbilityController instances added at
 * runtime. Setters for range, caster override, use permission, and the damage, cooldown and
 * lifesteal factors store the proxy's value and push it to every controller. Add copies the
 * current values and equipped abilities into a new controller so it matches those added earlier.
 * Commands such as equipping, using, interrupting and resetting cooldowns go to every controller.
 * Queries combine their answers (any, max, priority order) or ask only the first controller. The
 * observable-returning members are not supported and throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class AbilityProxyController : MonoBehaviour, IAbilityProxyController
{
    [Inject(Id = "FromComponent")]
    private IEntity Entity;

    /// <summary>
    /// Proxy-level factors, all starting at the neutral 1.0, layered onto each controller's own
    /// values by the setters below.
    /// </summary>
    private float _cooldownMultiplier = 1.0f;
    private float _outgoingDamageMultiplier = 1.0f;
    private float _incomingDamageMultiplier = 1.0f;
    private float _lifestealMultiplier = 1.0f;

    private float _maxRange;
    private float _outgoingDamageAdder;

    private UniqueIdentifier _overrideIdentifier;

    private bool _allowAbilityUse = true;

    /// <summary>
    /// Kept so controllers added later receive every ability equipped so far.
    /// </summary>
    private readonly List<string> _equippedAbilities = new List<string>();
    private readonly List<IAbilityController> _controllers = new List<IAbilityController>();

    /// <summary>
    /// Reads only the first controller; with an empty list the indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public CompositeDisposable MostRecentAbilityDisposables { get { return _controllers[0].MostRecentAbilityDisposables; } }

    public UniqueIdentifier CasterIdentifierOverride
    {
        // Falls back to the owning entity's identifier while no override is set; assigning null
        // restores that fallback and pushes it to the controllers.
        get { return _overrideIdentifier ?? Entity.Identifier; }
        set
        {
            _overrideIdentifier = value;
            _controllers.ForEach(c => c.CasterIdentifierOverride = CasterIdentifierOverride);
        }
    }

    public float MaxRange
    {
        get { return _maxRange; }
        set
        {
            _maxRange = value;
            _controllers.ForEach(c => c.MaxRange = value);
        }
    }

    public bool IsAbilityInstant(string abilityId)
    {
        return _controllers[0].IsAbilityInstant(abilityId);
    }

    public bool UsingAbility { get { return _controllers.Any(c => c.UsingAbility); } }
    public bool EffectPending { get { return _controllers.Any(c => c.EffectPending); } }

    public float CooldownMultiplier
    {
        get { return _cooldownMultiplier; }
        set
        {
            // Dividing out the old proxy factor and multiplying in the new one replaces only the
            // proxy's share. For example, a controller at 0.8 with proxy 1.0 becomes 0.8 / 1.0 *
            // 0.5 = 0.4 when set to 0.5, then 0.4 / 0.5 * 2.0 = 1.6 when set to 2.0.
            var oldMultiplier = _cooldownMultiplier;
            _cooldownMultiplier = value;
            foreach (var controller in _controllers)
            {
                controller.CooldownMultiplier /= oldMultiplier;
                controller.CooldownMultiplier *= _cooldownMultiplier;
            }
        }
    }

    public float OutgoingDamageMultiplier
    {
        get { return _outgoingDamageMultiplier; }
        set
        {
            // Same swap of the proxy factor as in CooldownMultiplier.
            var oldMultiplier = _outgoingDamageMultiplier;
            _outgoingDamageMultiplier = value;
            foreach (var controller in _controllers)
            {
                controller.OutgoingDamageMultiplier /= oldMultiplier;
                controller.OutgoingDamageMultiplier *= _outgoingDamageMultiplier;
            }
        }
    }

    public float IncomingDamageMultiplier
    {
        get { return _incomingDamageMultiplier; }
        set
        {
            var oldMultiplier = _incomingDamageMultiplier;
            _incomingDamageMultiplier = value;
            foreach (var controller in _controllers)
            {
                controller.IncomingDamageMultiplier /= oldMultiplier;
                controller.IncomingDamageMultiplier *= _incomingDamageMultiplier;
            }
        }
    }

    public float OutgoingDamageAdder
    {
        get { return _outgoingDamageAdder; }
        set
        {
            // Additive form of the swap: subtract the old amount, add the new. A controller at 5
            // with adder 0 becomes 8 when set to 3, then 8 - 3 + 1 = 6 when set to 1.
            var oldAdder = _outgoingDamageAdder;
            _outgoingDamageAdder = value;
            foreach (var controller in _controllers)
            {
                controller.OutgoingDamageAdder -= oldAdder;
                controller.OutgoingDamageAdder += _outgoingDamageAdder;
            }
        }
    }

    public float LifestealMultiplier
    {
        get { return _lifestealMultiplier; }
        set
        {
            var oldMultiplier = _lifestealMultiplier;
            _lifestealMultiplier = value;
            foreach (var controller in _controllers)
            {
                controller.LifestealMultiplier /= oldMultiplier;
                controller.LifestealMultiplier *= _lifestealMultiplier;
            }
        }
    }

    /// <summary>
    /// These flags are stored only on the proxy; nothing in this class passes them to controllers.
    /// </summary>
    public bool OutgoingDamageMultiplier_IgnoreStructure { get; set; }
    public bool OutgoingDamageMultiplier_IgnoreHero { get; set; }
    public bool OutgoingDamageMultiplier_IgnoreAir { get; set; }
    public bool OutgoingDamageMultiplier_IgnoreGround { get; set; }

    public bool OutgoingDamageAdder_IgnoreStructure { get; set; }
    public bool OutgoingDamageAdder_IgnoreHero { get; set; }
    public bool OutgoingDamageAdder_IgnoreAir { get; set; }
    public bool OutgoingDamageAdder_IgnoreGround { get; set; }

    public void EquipAbility(string abilityId)
    {
        // The list allows duplicates, and RemoveAbility drops only the first matching entry.
        _equippedAbilities.Add(abilityId);
        _controllers.ForEach(controller => controller.EquipAbility(abilityId));
    }

    public void RemoveAbility(string abilityId)
    {
        _equippedAbilities.Remove(abilityId);
        _controllers.ForEach(controller => controller.RemoveAbility(abilityId));
    }

    public CanUseCondition CanUseAbility(string abilityId)
    {
        // Priority runs Blocked, NotEquipped, HeroDead, NotCooledDown, NotEnoughEnergy,
        // AlreadyInUse; one controller reporting a higher condition wins, so NotCooledDown plus
        // Blocked yields Blocked. Each check queries every controller again, and an empty list
        // yields CanUse.
        if (_controllers.Any(controller => controller.CanUseAbility(abilityId) == CanUseCondition.Blocked))
            return CanUseCondition.Blocked;
        if (_controllers.Any(controller => controller.CanUseAbility(abilityId) == CanUseCondition.NotEquipped))
            return CanUseCondition.NotEquipped;
        if (_controllers.Any(controller => controller.CanUseAbility(abilityId) == CanUseCondition.HeroDead))
            return CanUseCondition.HeroDead;
        if (_controllers.Any(controller => controller.CanUseAbility(abilityId) == CanUseCondition.NotCooledDown))
            return CanUseCondition.NotCooledDown;
        if (_controllers.Any(controller => controller.CanUseAbility(abilityId) == CanUseCondition.NotEnoughEnergy))
            return CanUseCondition.NotEnoughEnergy;
        if (_controllers.Any(controller => controller.CanUseAbility(abilityId) == CanUseCondition.AlreadyInUse))
            return CanUseCondition.AlreadyInUse;
        return CanUseCondition.CanUse;
    }

    public void UseAbility(string abilityId, IGameUnit target, IGameUnit caster)
    {
        _controllers.ForEach(controller => controller.UseAbility(abilityId, target, caster));
    }

    public void UseAbility(string abilityId, Vector3 position, IGameUnit caster)
    {
        _controllers.ForEach(controller => controller.UseAbility(abilityId, position, caster));
    }

    public void ActivateEmote(string abilityId, bool opponent = false)
    {
        _controllers.ForEach(controller => controller.ActivateEmote(abilityId, opponent));
    }

    public void Interrupt()
    {
        _controllers.ForEach(controller => controller.Interrupt());
    }

    public void ForceInterrupt()
    {
        _controllers.ForEach(controller => controller.ForceInterrupt());
    }

    public float GetAbilityCooldown(string abilityId)
    {
        // Longest remaining cooldown across controllers; Enumerable.Max throws
        // InvalidOperationException when there are no controllers.
        return _controllers.Max(controller => controller.GetAbilityCooldown(abilityId));
    }

    public float GetAbilityCooldownNormalized(string abilityId)
    {
        return _controllers.Max(controller => controller.GetAbilityCooldownNormalized(abilityId));
    }

    public void ResetCooldowns()
    {
        _controllers.ForEach(controller => controller.ResetCooldowns());
    }

    public void ElongateCooldowns()
    {
        _controllers.ForEach(controller => controller.ElongateCooldowns());
    }

    public IObservable<Unit> WhenReady()
    {
        throw new NotSupportedException();
    }

    public IObservable<string> ObserveAbilityUsed()
    {
        throw new NotSupportedException();
    }

    public IObservable<Unit> GetEmoteUsedObservable()
    {
        throw new NotSupportedException();
    }

    public bool AllowAbilityUse
    {
        get { return _allowAbilityUse; }
        set
        {
            // An unchanged value is not pushed to the controllers again.
            if (_allowAbilityUse == value) { return; }
            _allowAbilityUse = value;
            _controllers.ForEach(c => c.AllowAbilityUse = _allowAbilityUse);
        }
    }

    public void Add(IAbilityController controller)
    {
        // Throws on null or an already-added controller before changing anything.
        if (controller == null)
            throw new NullReferenceException("controller cannot be null");

        if (_controllers.Contains(controller))
            throw new Exception("AbilityProxyController already contains controller: " + controller);

        //Setup controller to resemble being added after appropriate initalizations
        controller.CasterIdentifierOverride = CasterIdentifierOverride;
        controller.MaxRange = MaxRange;
        // Factors and adder are assigned directly rather than swapped, so the new controller
        // starts at the proxy's current values.
        controller.CooldownMultiplier = CooldownMultiplier;
        controller.OutgoingDamageMultiplier = OutgoingDamageMultiplier;
        controller.IncomingDamageMultiplier = IncomingDamageMultiplier;
        controller.OutgoingDamageAdder = OutgoingDamageAdder;
        controller.AllowAbilityUse = AllowAbilityUse;
        // Replays the abilities equipped earlier, in equip order.
        foreach (var ability in _equippedAbilities)
        {
            controller.EquipAbility(ability);
        }

        _controllers.Add(controller);
    }

    public void Clear()
    {
        // Only detaches the controllers; equipped abilities and proxy values stay and are applied
        // to controllers added afterwards.
        _controllers.Clear();
    }
}
