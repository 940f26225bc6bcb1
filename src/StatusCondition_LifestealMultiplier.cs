/*
 * Scales a unit's lifesteal by a stacked multiplier and shows visuals for the strongest active
 * condition. Target saves the ability controller's LifestealMultiplier as the base. The injected
 * multiplier container, fed by AddCondition and RemoveCondition, reports the combined multiplier,
 * which is written back as base times multiplier. Each add or remove also records the condition's
 * parameters by id and refreshes the attached effect objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

// ReSharper disable once CheckNamespace
public class StatusCondition_LifestealMultiplier : IStatusConditionHandler, IDisposable
{
	private IGameUnit GameUnit;
	/// <summary>
	/// Base value saved in the Target setter. Every update multiplies this base, not the last
	/// result, so effects do not compound: a base of 0.2 with a multiplier of 1.5 gives 0.3.
	/// </summary>
	private float _originalValue;
	private Transform _parent;
	private GameObject[] _lifestealMultiplierObjects;

	[Inject]
	private StatusConditionUtils.MultiplierContainer MultiplierContainer;

	[Inject]
	private IDataTableManager DataTableManager;

	[Inject]
	private IUnityObjectManager UnityObjectManager;

	[Inject]
	private IResourceManager ResourceManager;

	private readonly List<string> _lifestealMultipliers = new List<string>();

	private readonly Dictionary<string, StatusConditionParameters> _lifestealMultiplierParameters = new Dictionary<string, StatusConditionParameters>();

	CompositeDisposable _disposables = new CompositeDisposable();

	#region IStatusConditionHandler implementation

	public StatusConditionType StatusConditionType
	{
		get
		{
			return StatusConditionType.LifestealMultiplier;
		}
	}

	public GameObject Target
	{
		set
		{
			_parent = value.transform;
			AbilityController = value.GetComponent<IAbilityController>();
			if (AbilityController != null)
			{
				_originalValue = AbilityController.LifestealMultiplier;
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

		StatusConditionTypeData statusConditionTypeData = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);
		if(!statusConditionTypeData.applyTo[GameUnit.UnitType])
		{
			return;
		}

		MultiplierContainer.AddValue(parameters, StatusConditionType);

		string statusConditionId = parameters.StatusConditionId;

		_lifestealMultipliers.Insert(0, statusConditionId);
		// Dictionary.Add throws if the same condition id is already active, so each id can be
		// added only once before it is removed.
		_lifestealMultiplierParameters.Add(statusConditionId, parameters);

		UpdateComponents ();
	}

	public void RemoveCondition(StatusConditionParameters parameters)
	{
		if (AbilityController == null)
		{
			return;
		}

		MultiplierContainer.RemoveValue(parameters);

		string statusConditionId = parameters.StatusConditionId;

		_lifestealMultipliers.Remove(statusConditionId);
		// Removing an id that was never added, such as one rejected by applyTo, leaves both
		// collections unchanged.
		_lifestealMultiplierParameters.Remove(statusConditionId);

		UpdateComponents ();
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
		AbilityController.LifestealMultiplier = _originalValue * multiplier;
	}

	private void UpdateComponents()
	{
		// Among all active conditions, the type data with the largest amount drives the effect
		// objects held in _lifestealMultiplierObjects under _parent.
		var statusConditionTypeData =_lifestealMultiplierParameters.Select(kvp => StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, kvp.Key, StatusConditionType)).ByMax(p => p.amount);
		StatusConditionUtils.UpdateStatusConditionTypeDataObject (ResourceManager, UnityObjectManager, statusConditionTypeData, _parent, ref _lifestealMultiplierObjects);
	}

	private IAbilityController AbilityController { get; set; }
}
