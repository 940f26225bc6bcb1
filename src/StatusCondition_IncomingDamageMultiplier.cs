/*
 * Scales the damage a unit takes by a stacked multiplier. Setting Target saves the ability
 * controller's current IncomingDamageMultiplier as the base. AddCondition and RemoveCondition pass
 * conditions to the injected inner multiplier container. Its MultiplierChanged stream, subscribed
 * once at injection, writes base times the combined multiplier back to the controller.
 * ModifyIncomingDamage then applies that stored value to each hit.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

// ReSharper disable once CheckNamespace
public class StatusCondition_IncomingDamageMultiplier : IStatusConditionHandler, IDamageModifier, IDisposable
{
	private IGameUnit GameUnit;
	/// <summary>
	/// Base multiplier, read once when Target is set. Each update multiplies this value rather than
	/// the current one, so repeated changes do not compound.
	/// </summary>
	private float _originalValue;

	[Inject]
	private StatusConditionUtils.MultiplierContainer_Inner MultiplierContainer_Inner;

	[Inject]
	private IDataTableManager DataTableManager;

	[Inject]
	private IResourceManager ResourceManager;

	[Inject]
	private IUnityObjectManager UnityObjectManager;

	CompositeDisposable _disposables = new CompositeDisposable();

	#region IStatusConditionHandler implementation

	public StatusConditionType StatusConditionType
	{
		get
		{
			return StatusConditionType.IncomingDamageMultiplier;
		}
	}

	public GameObject Target
	{
		set
		{
			AbilityController = value.GetComponent<IAbilityController>();
			if (AbilityController != null)
			{
				_originalValue = AbilityController.IncomingDamageMultiplier;
			}

			MultiplierContainer_Inner.Target = value;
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
		// A condition whose data excludes this unit's type is skipped, so the container never
		// holds it.
		if(!statusConditionTypeData.applyTo[GameUnit.UnitType])
		{
			return;
		}

		MultiplierContainer_Inner.AddValue(parameters, StatusConditionType);
	}

	public void RemoveCondition(StatusConditionParameters parameters)
	{
		if (AbilityController == null)
		{
			return;
		}

		MultiplierContainer_Inner.RemoveValue(parameters);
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
		MultiplierContainer_Inner.MultiplierChanged().Subscribe(UpdateMultiplier).AddTo(_disposables);
	}

	#endregion

	private void UpdateMultiplier(float multiplier)
	{
		// Example: a base of 1.0 and a combined multiplier of 0.75 give 0.75, so a 200 damage hit
		// becomes 150 in ModifyIncomingDamage.
		AbilityController.IncomingDamageMultiplier = _originalValue * multiplier;
	}

	#region IDamageModifier implementation

	public float Priority
	{
		get
		{
			return 1.0f;
		}
	}

	public float ModifyIncomingDamage(float damage)
	{
		if (AbilityController == null)
		{
			return damage;
		}

		return damage * AbilityController.IncomingDamageMultiplier;
	}

	#endregion

	private IAbilityController AbilityController { get; set; }
}
