/*
 * Adds a flat bonus to a unit's outgoing damage and marks which unit types that bonus skips.
 * Conditions go into the injected adder container, whose change stream sets OutgoingDamageAdder to
 * the base saved at Target plus the combined adder. Each condition whose data excludes structures,
 * heroes, air or ground units raises a per-type count and sets the matching ignore flag on the
 * ability controller. Removal lowers the count and clears the flag only when the count reaches
 * zero.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

// ReSharper disable once CheckNamespace
public class StatusCondition_OutgoingDamageAdder : IStatusConditionHandler, IDisposable
{
	private IGameUnit GameUnit;
	private float _originalValue;
	/// <summary>
	/// Number of active conditions that exclude each unit type. A flag stays true while its count
	/// is above zero.
	/// </summary>
	private int _ignoreStructureCount;
	private int _ignoreHeroCount;
	private int _ignoreAirCount;
	private int _ignoreGroundCount;

	[Inject]
	private StatusConditionUtils.AdderContainer AdderContainer;

	[Inject]
	private IDataTableManager DataTableManager;

	CompositeDisposable _disposables = new CompositeDisposable();

	#region IStatusConditionHandler implementation

	public StatusConditionType StatusConditionType
	{
		get
		{
			return StatusConditionType.OutgoingDamageAdder;
		}
	}

	public GameObject Target
	{
		set
		{
			AbilityController = value.GetComponent<IAbilityController>();
			if (AbilityController != null)
			{
				_originalValue = AbilityController.OutgoingDamageAdder;
			}

			AdderContainer.Target = value;
			GameUnit = value.GetComponent<IGameUnit>();
		}
	}

	public void AddCondition(StatusConditionParameters parameters)
	{
		if (AbilityController == null)
		{
			return;
		}

		StatusConditionTypeData statusConditionTypeData = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);
		if(!statusConditionTypeData.applyTo[GameUnit.UnitType])
		{
			return;
		}

		AdderContainer.AddValue(parameters, StatusConditionType);
	
		// Adding only ever sets flags to true. They are cleared in RemoveCondition once no active
		// condition needs them.
		bool targetValue = true;
		if (!statusConditionTypeData.applyTo[UnitType.Structure])
		{
			_ignoreStructureCount++;
			AbilityController.OutgoingDamageAdder_IgnoreStructure = targetValue;
		}
		
		if (!statusConditionTypeData.applyTo[UnitType.Hero])
		{
			_ignoreHeroCount++;
			AbilityController.OutgoingDamageAdder_IgnoreHero = targetValue;
		}
		
		if (!statusConditionTypeData.applyTo[UnitType.Air])
		{
			_ignoreAirCount++;
			AbilityController.OutgoingDamageAdder_IgnoreAir = targetValue;
		}
		
		if (!statusConditionTypeData.applyTo[UnitType.Ground])
		{
			_ignoreGroundCount++;
			AbilityController.OutgoingDamageAdder_IgnoreGround = targetValue;
		}
	}

	public void RemoveCondition(StatusConditionParameters parameters)
	{
		if (AbilityController == null)
		{
			return;
		}

		// Clears the same flags the data set on add. A flag stays set while another active
		// condition still excludes that unit type.
		StatusConditionTypeData statusConditionTypeData = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);

		AdderContainer.RemoveValue(parameters);
	
		// Add returned early when the data excluded this unit's own type, so such conditions were
		// never counted and must not be subtracted.
		bool counted = statusConditionTypeData.applyTo[GameUnit.UnitType];
		if (!statusConditionTypeData.applyTo[UnitType.Structure])
		{
			if (counted) _ignoreStructureCount--;
			// Example: two active conditions that exclude structures give a count of 2. Removing
			// one leaves 1 and the flag stays true; removing the other gives 0 and clears it.
			AbilityController.OutgoingDamageAdder_IgnoreStructure = _ignoreStructureCount > 0;
		}
		
		if (!statusConditionTypeData.applyTo[UnitType.Hero])
		{
			if (counted) _ignoreHeroCount--;
			AbilityController.OutgoingDamageAdder_IgnoreHero = _ignoreHeroCount > 0;
		}
		
		if (!statusConditionTypeData.applyTo[UnitType.Air])
		{
			if (counted) _ignoreAirCount--;
			AbilityController.OutgoingDamageAdder_IgnoreAir = _ignoreAirCount > 0;
		}
		
		if (!statusConditionTypeData.applyTo[UnitType.Ground])
		{
			if (counted) _ignoreGroundCount--;
			AbilityController.OutgoingDamageAdder_IgnoreGround = _ignoreGroundCount > 0;
		}
	}

	public void Dispose()
	{
		_disposables.Dispose();
	}

	#endregion

	#region DI

	[Inject]
	private void OnInject()
	{
		AdderContainer.AdderChanged().Subscribe(UpdateAdder).AddTo(_disposables);
	}

	#endregion

	private void UpdateAdder(float adder)
	{
		// Example: a base of 5 and a combined adder of 10 give 15. Updates never change the base.
		AbilityController.OutgoingDamageAdder = _originalValue + adder;
	}

	private IAbilityController AbilityController { get; set; }
}
