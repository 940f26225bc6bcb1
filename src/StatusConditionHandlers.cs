/*
 * Status-condition handlers, each bound to one unit through its Target setter, which caches that
 * unit's components. AddCondition looks up the condition's type data, drops it when applyTo
 * excludes the unit's type, and otherwise records it. RemoveCondition undoes that record. The
 * handler kinds differ in effect: one grants an ability and fires it when the condition ends, one
 * tracks which ability ids basic attacks should apply, one scales ability cooldowns through a
 * shared multiplier container, and one caps incoming damage so a shielded unit keeps at least one
 * health point. Target must be set before conditions arrive, and a unit lacking the needed
 * component makes both calls no-ops.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using Zenject;
using UniRx;

/// <summary>
/// Grants an ability while a condition is active and fires it once, for free, when the condition is
/// removed.
/// </summary>
public class StatusCondition_AbilityOnTermination : IStatusConditionHandler, System.IDisposable
{
    IGameUnit GameUnit;

    [Inject]
	readonly IDataTableManager DataTableManager;
    [Inject]
    readonly IUpdateManager UpdateManager;
	[Inject]
	readonly IInstanceProvider InstanceProvider;
	
    /// <summary>
    /// Maps StatusConditionId to the ability it granted; Dictionary.Add throws if the same
    /// condition id is added twice before it is removed.
    /// </summary>
    Dictionary<string, string> _waitingAbilityIds;

    IAbilityController AbilityController;

    CompositeDisposable _disposables;

    public StatusConditionType StatusConditionType 
    { 
        get { return global::StatusConditionType.AbilityOnTermination; } 
    }

    public GameObject Target
    {
		set
		{
			// Both components are read from the same GameObject; AbilityController being null
			// turns AddCondition and RemoveCondition into no-ops.
			AbilityController =  value.GetComponent<IAbilityController>();
            GameUnit = value.GetComponent<IGameUnit>();
		}
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        if (AbilityController == null) return;
        
        StatusConditionTypeData typeData = StatusConditionUtils.GetStatusConditionTypeData(this.DataTableManager, parameters.StatusConditionId, StatusConditionType);

        if (!typeData.applyTo[GameUnit.UnitType])
        {
            return;
        }
        
        _waitingAbilityIds.Add(parameters.StatusConditionId, typeData.abilityId);
        // The ability is equipped right away but is only used in RemoveCondition.
        AbilityController.EquipAbility(typeData.abilityId);
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (AbilityController == null) return;

        if(_waitingAbilityIds.ContainsKey(parameters.StatusConditionId))
        {
			string abilityId = _waitingAbilityIds.TryGetValue(parameters.StatusConditionId, null);

            if (!string.IsNullOrEmpty(abilityId))
            {
				// The energy fill equals the ability's energyCost, which lets the ability pass its
				// cost check; the level read just before is passed back to FillEnergyInstantly
				// after use.
				var deathPoints = GetAbilityData(abilityId).energyCost;
				IEnergyTracker energyTracker = GetLocalHero().GetEnergyTracker();
				float prevEnergyLevel = energyTracker.EnergyAvailable;
				energyTracker.FillEnergyInstantly(deathPoints);
	            
	            // UseAbility waits until CanUseAbility reports CanUse, polled through
	            // UpdateManager, rather than firing at once while the ability might still be
	            // blocked.
	            var disposable = UpdateManager.WhenAsObservable( () =>
	            {
	                return AbilityController.CanUseAbility(abilityId) == CanUseCondition.CanUse;
	            }).Subscribe(_ =>
	            {
	                // The ability is used with no targets, then unequipped, and then the saved
	                // energy level is passed back to the tracker.
	                AbilityController.UseAbility(abilityId, null, null);
	                AbilityController.RemoveAbility(abilityId);
					energyTracker.FillEnergyInstantly(prevEnergyLevel);
	            }).AddTo(_disposables);
            }

            // The entry is dropped even when its ability id was empty, so a second removal of the
            // same condition does nothing.
            _waitingAbilityIds.Remove(parameters.StatusConditionId);
        }
    }
    
    public void Dispose ()
    {
        _disposables.Dispose();
    }

    [Inject]
    void OnInject()
    {
        // These are created in the injection callback, which Zenject runs after field injection,
        // so conditions must not arrive before injection completes.
        _waitingAbilityIds = new Dictionary<string, string>();
        _disposables = new CompositeDisposable();
    }

	private AbilityData GetAbilityData(string abilityId)
    {
        AbilityDataTable table = DataTableManager.GetCachedTable<AbilityDataTable>("DataFiles/abilityData.json");
        return table.GetValue(abilityId);
    }
    
    private IHero GetLocalHero()
    {
        var battleState = this.InstanceProvider.Get<IBattleState>();
        var battleGameState = this.InstanceProvider.Get<IBattleGameState>();

        // Null is returned when either battle state is unavailable.
        if (battleState == null || battleGameState == null)
        {
            return null;
        }

        return battleState.HeroForTeam(battleGameState.LocalTeam);
    }
}

/// <summary>
/// Tracks active basic-attack conditions and exposes the distinct ability ids that basic attacks
/// should apply.
/// </summary>
public class StatusCondition_BasicAttackStatusCondition : IStatusConditionHandler
{
    IGameUnit GameUnit;

    /// <summary>
    /// This list can hold duplicates; List.Remove drops only the first match, so a condition added
    /// twice stays active until it is removed twice.
    /// </summary>
    List<string> _statusConditions = new List<string>();
    IEnumerable<string> _statusConditionsToApply = Enumerable.Empty<string>();
    Transform _parent;
    GameObject[] _visualEffects;

    [Inject]
    readonly IFortressDataCache FortressDataCache;
    [Inject]
    readonly IUnityObjectManager UnityObjectManager;
    [Inject]
    readonly IResourceManager ResourceManager;
    [Inject]
    readonly IDataTableManager DataTableManager;
    
    public StatusConditionType StatusConditionType
    {
        get { return global::StatusConditionType.BasicAttackStatusCondition; }
    }

    public GameObject Target
    {
        set
        {
            _parent = value.transform;
            GameUnit = value.GetComponent<IGameUnit>();
        }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        if (GameUnit == null)
        {
            return;
        }
        
        StatusConditionTypeData typeData = StatusConditionUtils.GetStatusConditionTypeData(this.DataTableManager, parameters.StatusConditionId, StatusConditionType);

        if (!typeData.applyTo[GameUnit.UnitType])
        {
            return;
        }
        
        // The applyTo check reads type data through DataTableManager, while UpdateToApply reads it
        // from FortressDataCache.
        _statusConditions.Add(parameters.StatusConditionId);
        UpdateToApply(parameters);
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (GameUnit == null)
        {
            return;
        }
        
        _statusConditions.Remove(parameters.StatusConditionId);
        UpdateToApply(parameters);
    }

    public IEnumerable<string> StatusConditionsToApply 
    { 
        get { return _statusConditionsToApply; }
    }

    void UpdateToApply(StatusConditionParameters parameters)
    {
        // Both queries are deferred LINQ, so StatusConditionsToApply reads the list's current
        // contents and repeats the table lookups each time it is enumerated.
        var typeDatas = _statusConditions.Select(scId => GetStatusConditionTypeData(scId));
        // Distinct collapses repeats; for example, conditions A and B that both map to ability "x"
        // expose just "x".
        _statusConditionsToApply = typeDatas.Select(typeData => typeData.abilityId).Distinct();

        // The visual effect follows the first entry in the list, and becomes the default value
        // once the list is empty.
        var lastTypeData = typeDatas.FirstOrDefault();

        StatusConditionUtils.UpdateStatusConditionTypeDataObject(ResourceManager, UnityObjectManager, lastTypeData, _parent, ref _visualEffects);
    }

    StatusConditionDataTable StatusConditionDataTable
    {
        get { return FortressDataCache.GetTable<StatusConditionDataTable>(); }
    }

    StatusConditionTypeData GetStatusConditionTypeData(string statusConditionId)
    {
        return StatusConditionDataTable.GetValue(statusConditionId).statusConditionTypes.GetValue(StatusConditionType);
    }
}

/// <summary>
/// Scales the unit's ability cooldown multiplier by the combined value of the active cooldown
/// conditions.
/// </summary>
public class StatusCondition_CooldownMultiplier : IStatusConditionHandler, System.IDisposable
{
    IGameUnit GameUnit;

    [Inject]
    readonly StatusConditionUtils.MultiplierContainer MultiplierContainer;
	[Inject]
    readonly IDataTableManager DataTableManager;
    
    CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// This is captured when Target is assigned, so every update scales from the controller's value
    /// at that moment rather than compounding.
    /// </summary>
    float _originalValue;
    
    IAbilityController _abilityController = null;

    public StatusConditionType StatusConditionType 
    { 
        get { return global::StatusConditionType.CooldownMultiplier; } 
    }

    public UnityEngine.GameObject Target
    {
        set 
        {
            // The container is bound to the same unit as this handler.
            MultiplierContainer.Target = value;

            _abilityController = value.GetComponent<IAbilityController>();

            if (_abilityController != null)
            {
                _originalValue = _abilityController.CooldownMultiplier;   
            }
            
            GameUnit = value.GetComponent<IGameUnit>();
        }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        if (_abilityController == null)
        {
            return;
        }
        
        StatusConditionTypeData typeData = StatusConditionUtils.GetStatusConditionTypeData(this.DataTableManager, parameters.StatusConditionId, StatusConditionType);
        if (!typeData.applyTo[GameUnit.UnitType])
        {
            return;
        }

        MultiplierContainer.AddValue(parameters, StatusConditionType);
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (_abilityController == null)
        {
            return;
        }

        // Removal doesn't repeat the applyTo check; it hands the parameters straight to the
        // container.
        MultiplierContainer.RemoveValue(parameters);
    }
    
    public void Dispose ()
    {
        _disposables.Dispose();
    }

    [Inject]
    void OnInject()
    {
        // The container reports every change in the combined multiplier, and this subscription
        // lasts until Dispose.
        MultiplierContainer.MultiplierChanged().Subscribe(UpdateMultiplier).AddTo(_disposables);
    }

    void UpdateMultiplier(float multiplier)
    {
        // For example, an original multiplier of 1.0 and a combined value of 0.5 give 0.5.
        _abilityController.CooldownMultiplier =  _originalValue * multiplier;
    }
}

/// <summary>
/// Damage modifier that keeps the unit alive, with at least one health point, while any Deathless
/// condition is active.
/// </summary>
public class StatusCondition_Deathless : IStatusConditionHandler, IDamageModifier
{
    IGameUnit GameUnit;

    [Inject]
	readonly IDataTableManager DataTableManager;
    [Inject]
    readonly IUnityObjectManager UnityObjectManager;
    [Inject]
    readonly IResourceManager ResourceManager;
	
    /// <summary>
    /// One entry per accepted condition; a duplicate id needs one removal per addition.
    /// </summary>
    readonly List<string> _shields = new List<string>();

	GameObject[] _visualEffects;

    Transform _parent;
	
	IEntityHealth _health;

    public StatusConditionType StatusConditionType 
    { 
        get { return global::StatusConditionType.Deathless; } 
    }

    public GameObject Target
    {
        set 
        {
            _parent = value.transform;
			_health = value.GetComponent<IEntityHealth>();
            GameUnit = value.GetComponent<IGameUnit>();
        }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        // Units without an IEntityHealth ignore Deathless entirely.
        if (_health.IsNull()) return;

        StatusConditionTypeData typeData = StatusConditionUtils.GetStatusConditionTypeData(this.DataTableManager, parameters.StatusConditionId, StatusConditionType);

        if (!typeData.applyTo[GameUnit.UnitType])
        {
            return;
        }
        _shields.Add(parameters.StatusConditionId);
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (_health.IsNull()) return;

        string scId = parameters.StatusConditionId;
        _shields.Remove(scId);
    }

	public float Priority
	{
		get { return 1.0f; }
	}

    public float ModifyIncomingDamage(float damage)
    {
        // With no active shields, damage passes through unchanged.
        if (_shields.Count == 0)
        {
            return damage;
        }

        // For example, with 10 health, an incoming 25 becomes 9, and the unit is left on 1.
        float maxDamageApplied = _health.CurrentHealth - 1.0f;
        return Mathf.Min(damage, maxDamageApplied);
    }

    private void UpdateComponents()
    {
        StatusConditionTypeData typeData = _shields.Select(shieldId =>
				StatusConditionUtils.GetStatusConditionTypeData(this.DataTableManager, shieldId, StatusConditionType)).LastOrDefault();
        StatusConditionUtils.UpdateStatusConditionTypeDataObject(ResourceManager, UnityObjectManager, typeData, _parent, ref _visualEffects);
    }
}
