/*
 * Grants a unit abilities through status conditions and fires them automatically whenever they are
 * ready. Each condition's type data names an ability id. The first grant equips the ability and
 * can instantiate a prefab under the unit; later grants of the same id only add to a count. The
 * last matching removal unequips the ability and destroys the prefab. A per-frame update runs only
 * while the entity has authority and at least one ability is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Zenject;

public class StatusCondition_LoopAbility : IStatusConditionHandler, IDisposable
{
	private IGameUnit GameUnit;
	private Transform _parent;
	private IAbilityController AbilityController;
	private IEntity Entity;

	[Inject]
	private IUpdateManager UpdateManager;

	[Inject]
	private IDataTableManager DataTableManager;

	[Inject]
	private IResourceManager ResourceManager;

	[Inject]
	private IUnityObjectManager UnityObjectManager;

	/// <summary>
	/// Maps each equipped ability id to its prefab instance, or to null when the data gives no
	/// prefab path.
	/// </summary>
	private Dictionary<string, GameObject> _activeAbilities = new Dictionary<string, GameObject>();

	// One entry per applied condition, so an ability granted twice stays until both are removed.
	private List<string> _grantedAbilityIds = new List<string>();

	private IDisposable _updateDisposable;

	#region IStatusConditionHandler implementation

	public StatusConditionType StatusConditionType
	{
		get
		{
			return StatusConditionType.LoopAbility;
		}
	}

	public GameObject Target
	{
		set
		{
			_parent = value.transform;
			AbilityController = value.GetComponent<IAbilityController>();
			Entity = value.GetComponent<IEntity>();
			GameUnit = value.GetComponent<IGameUnit>();
		}
	}

	public void AddCondition(StatusConditionParameters parameters)
	{
		if (AbilityController == null)
		{
			return;
		}

		if (Entity == null)
		{
			return;
		}

		StatusConditionTypeData statusConditionTypeData = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);
		if(!statusConditionTypeData.applyTo[GameUnit.UnitType])
		{
			return;
		}

		string statusConditionId = parameters.StatusConditionId;

		// Same lookup as the applyTo check above. Its abilityId is the key for both collections.
		var data = StatusConditionUtils.GetStatusConditionTypeData (DataTableManager, statusConditionId, StatusConditionType);
		string abilityId = data.abilityId;
		// Recorded before the duplicate check, so every grant counts even when the ability is
		// already equipped.
		_grantedAbilityIds.Add(abilityId);
		if (_activeAbilities.ContainsKey(abilityId))
		{
			return;
		}
		AbilityController.EquipAbility(abilityId);

		//Instantiate prefab if has one
		GameObject prefab = null;
		if (!string.IsNullOrEmpty(data.prefabPath))
		{
			var loadedPrefab = ResourceManager.LoadAsset<GameObject>(data.prefabPath);
			prefab = UnityObjectManager.Instantiate(loadedPrefab, _parent);
			prefab.transform.ClearLocalPositionAndRotation();
		}

		// Keyed by ability id; a second condition granting the same ability only counts above.
		_activeAbilities.Add(abilityId, prefab);

		UpdateComponents ();
	}

	public void RemoveCondition(StatusConditionParameters parameters)
	{
		if (AbilityController == null)
		{
			return;
		}

		if (Entity == null)
		{
			return;
		}

		string statusConditionId = parameters.StatusConditionId;
		var data = StatusConditionUtils.GetStatusConditionTypeData (DataTableManager, statusConditionId, StatusConditionType);
		string abilityId = data.abilityId;
		// Only the last applied condition granting the ability removes it.
		if (!_grantedAbilityIds.Remove(abilityId) || _grantedAbilityIds.Contains(abilityId))
		{
			return;
		}
		// Example: two conditions that grant the same ability leave two entries. The first removal
		// drops one entry and returns; the second removes the ability.
		AbilityController.RemoveAbility(abilityId);

		var prefab = _activeAbilities.GetValue (abilityId);
		_activeAbilities.Remove(abilityId);
		if (prefab != null)
		{
			UnityObjectManager.Destroy(prefab);
		}

		UpdateComponents ();
	}

	private void UpdateComponents()
	{
		// Authority is read only here, on each add or remove, so a later change in authority takes
		// effect at the next add or remove.
		var hasAuthority = Entity.HasAuthority && _activeAbilities.Count != 0;
		var hasActiveDisposable = _updateDisposable != null;
		if (hasAuthority && !hasActiveDisposable)
		{
			_updateDisposable = UpdateManager.UpdateAsObservable().Subscribe(_ => OnUpdate());
		} 
		else if (!hasAuthority && hasActiveDisposable)
		{
			_updateDisposable.Dispose();
			_updateDisposable = null;
		}
	}

	private void OnUpdate()
	{
		// Keys are copied first so the loop never enumerates the dictionary itself while
		// UseAbility runs.
		List<string> keys = _activeAbilities.Keys.ToList();
		foreach(var ability in keys)
		{
			// Each active ability is used every frame, with no target, as soon as CanUseAbility
			// reports SUCCESS.
			if(AbilityController.CanUseAbility(ability) == AbilityResponse.SUCCESS)
			{
				AbilityController.UseAbility(ability, null, null);
			}
		}
	}

	public void Dispose()
	{
		if (_updateDisposable != null)
		{
			_updateDisposable.Dispose();
		}
	}

	#endregion
}
