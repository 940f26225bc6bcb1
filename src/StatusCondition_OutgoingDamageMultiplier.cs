/*
 * Scales a unit's outgoing damage multiplier by a value combined in a shared multiplier container,
 * and marks which unit types that scaled damage should skip. The Target setter caches the unit's
 * ability controller, records its current multiplier as the base and binds the container to the
 * unit, so Target must be set before conditions arrive. Add and remove pass conditions to the
 * container, and the subscription made at injection writes base times each emitted value back to
 * the controller. Per-type counters make each ignore flag stay on until the last condition that
 * excludes that type is removed.
 */
using System;
using UniRx;
using Zenject;

public class StatusCondition_OutgoingDamageMultiplier : IStatusConditionHandler, IDisposable
{
    private CompositeDisposable _disposables = new CompositeDisposable();

    private IAbilityController AbilityController { get; set; }

    private IGameUnit GameUnit;
    /// <summary>
    /// Base read when Target is set; each update multiplies this base rather than the current
    /// value, so repeated updates don't compound.
    /// </summary>
    private float _originalValue;
    /// <summary>
    /// Count of active conditions whose data excludes structures; the other three counters do the
    /// same for heroes, air and ground.
    /// </summary>
    private int _ignoreStructureCount;
    private int _ignoreHeroCount;
    private int _ignoreAirCount;
    private int _ignoreGroundCount;

    [Inject]
    private StatusConditionUtils.MultiplierContainer MultiplierContainer;

    [Inject]
    private IDataTableManager DataTableManager;

    public StatusConditionType StatusConditionType
    {
        get { return StatusConditionType.OutgoingDamageMultiplier; }
    }

    public UnityEngine.GameObject Target
    {
        set
        {
            AbilityController = value.GetComponent<IAbilityController>();
            if (AbilityController != null)
            {
                _originalValue = AbilityController.OutgoingDamageMultiplier;
            }
            MultiplierContainer.Target = value;
            GameUnit = value.GetComponent<IGameUnit>();

            
        }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        if (AbilityController == null)
        {
            return;
        }




        StatusConditionTypeData statusConditionType = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);

        // A condition that doesn't apply to this unit's own type never reaches the container, so
        // it leaves the multiplier unchanged.
        if (statusConditionType.applyTo[GameUnit.UnitType] == false)
        {
            return;
        }

        MultiplierContainer.AddValue(parameters, StatusConditionType);

        bool shouldIgnore = true;
        // Each unit type the condition excludes raises its counter and turns on the controller's
        // matching ignore flag.
        if (!statusConditionType.applyTo[UnitType.Structure])
        {
            _ignoreStructureCount++;
            AbilityController.OutgoingDamageMultiplier_IgnoreStructure = shouldIgnore;
        }
        if (!statusConditionType.applyTo[UnitType.Hero])
        {
            _ignoreHeroCount++;
            AbilityController.OutgoingDamageMultiplier_IgnoreHero = shouldIgnore;
        }
        if (!statusConditionType.applyTo[UnitType.Air])
        {
            _ignoreAirCount++;
            AbilityController.OutgoingDamageMultiplier_IgnoreAir = shouldIgnore;
        }
        if (!statusConditionType.applyTo[UnitType.Ground])
        {
            _ignoreGroundCount++;
            AbilityController.OutgoingDamageMultiplier_IgnoreGround = shouldIgnore;
        }





    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (AbilityController == null)
        {
            return;
        }

        StatusConditionTypeData statusConditionType = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);

        // The value leaves the container before the unit-type check, so it is dropped whatever the
        // type data says.
        MultiplierContainer.RemoveValue(parameters);

        if (statusConditionType.applyTo[GameUnit.UnitType] == false)
        {
            return;
        }

        // Removal clears a flag only when no other still-active condition of the same kind
        // excludes that unit type.
        bool shouldIgnore = false;
        if (!statusConditionType.applyTo[UnitType.Structure])
        {
            // Decrement first, then test: with two excluding conditions active, removing one
            // leaves count 1 and the flag true, and removing the second gives 0 and false;
            // shouldIgnore is false, so it adds nothing.
            AbilityController.OutgoingDamageMultiplier_IgnoreStructure = --_ignoreStructureCount > 0 || shouldIgnore;
        }
        if (!statusConditionType.applyTo[UnitType.Hero])
        {
            AbilityController.OutgoingDamageMultiplier_IgnoreHero = --_ignoreHeroCount > 0 || shouldIgnore;
        }
        if (!statusConditionType.applyTo[UnitType.Air])
        {
            AbilityController.OutgoingDamageMultiplier_IgnoreAir = --_ignoreAirCount > 0 || shouldIgnore;
        }
        if (!statusConditionType.applyTo[UnitType.Ground])
        {
            AbilityController.OutgoingDamageMultiplier_IgnoreGround = --_ignoreGroundCount > 0 || shouldIgnore;
        }
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }


    [Inject]
    private void OnInject()
    {
        // The subscription is kept in _disposables and ends when Dispose runs.
        MultiplierContainer.MultiplierChanged().Subscribe(UpdateMultiplier).AddTo(_disposables);
    }

    private void UpdateMultiplier(float multiplier)
    {
        // Example: a base of 1.5 and an emitted value of 2 give an outgoing multiplier of 3.
        AbilityController.OutgoingDamageMultiplier = _originalValue * multiplier;
    }
}
