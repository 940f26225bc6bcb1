/*
 * Scales a unit's maximum move speed by a stacked multiplier. The Target setter stores the mover's
 * MaxSpeed as the base. Conditions that apply to the unit type go into the injected multiplier
 * container. Its change stream, subscribed at injection, sets MaxSpeed to base times the combined
 * multiplier.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

// ReSharper disable once CheckNamespace
public class StatusCondition_MoveSpeedMultiplier : IStatusConditionHandler, IDisposable
{
	private IGameUnit GameUnit;
	private float _originalValue;

	[Inject]
	private StatusConditionUtils.MultiplierContainer MultiplierContainer;

	[Inject]
	private IDataTableManager DataTableManager;

	CompositeDisposable _disposables = new CompositeDisposable();

	#region IStatusConditionHandler implementation

	public StatusConditionType StatusConditionType
	{
		get
		{
			return StatusConditionType.MoveSpeedMultiplier;
		}
	}

	public GameObject Target
	{
		set
		{
			Mover = value.GetComponent<IMover>();
			if (Mover != null)
			{
				_originalValue = Mover.MaxSpeed;
			}

			MultiplierContainer.Target = value;
			GameUnit = value.GetComponent<IGameUnit>();
		}
	}

	public void AddCondition(StatusConditionParameters parameters)
	{
		// Units without an IMover ignore the condition entirely, both when adding and when
		// removing.
		if (Mover == null)
		{
			return;
		}

		StatusConditionTypeData statusConditionTypeData = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);
		if(!statusConditionTypeData.applyTo[GameUnit.UnitType])
		{
			return;
		}

		MultiplierContainer.AddValue(parameters, StatusConditionType);
	}

	public void RemoveCondition(StatusConditionParameters parameters)
	{
		if (Mover == null)
		{
			return;
		}

		MultiplierContainer.RemoveValue(parameters);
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
		MultiplierContainer.MultiplierChanged().Subscribe(UpdateMultiplier).AddTo(_disposables);
	}

	#endregion

	private void UpdateMultiplier(float multiplier)
	{
		// Always computed from the base saved at Target: a base of 6 with a multiplier of 0.5
		// gives 3, and a later multiplier of 1.0 restores 6.
		Mover.MaxSpeed = _originalValue * multiplier;
	}

	private IMover Mover { get; set; }
}
