/*
 * Gives a unit stacked shields that each absorb whole hits, acting as an incoming-damage modifier.
 * Adding a condition puts its id at the front of the stack with a hit count read from the type
 * data's amount for the unit's type. ModifyIncomingDamage lets the first shield with hits left
 * cancel one hit and spends a hit, and on the authoritative side it asks the unit's status
 * condition container to remove shields that reach zero. Removing a condition drops its id from
 * all three collections, and UpdateComponents shows the visual for the newest shield or clears it
 * when none remain.
 */
using System.Collections.Generic;
using Zenject;

public class StatusCondition_Shield : IStatusConditionHandler, IDamageModifier
{
    /// <summary>
    /// Shield ids newest first; index 0 is checked first for absorbing and drives the visual.
    /// </summary>
    private readonly List<string> _shields = new List<string>();
    private readonly Dictionary<string, StatusConditionParameters> _shieldParameters = new Dictionary<string, StatusConditionParameters>();
    /// <summary>
    /// Remaining hits per shield id, not health points.
    /// </summary>
    private readonly Dictionary<string, int> _shieldHealth = new Dictionary<string, int>();

    private IStatusConditionContainer _statusConditionContainer;
    private UnityEngine.Transform _parent;
    private UnityEngine.GameObject[] _shieldObjects;
    private IGameUnit _gameUnit;

    [Inject]
    private IDataTableManager DataTableManager;
    [Inject]
    private IUnityObjectManager UnityObjectManager;
    [Inject]
    private IResourceManager ResourceManager;

    public StatusConditionType StatusConditionType
    {
        get { return StatusConditionType.Shield; }
    }

    public UnityEngine.GameObject Target
    {
        set
        {
            _parent = value.transform;
            _statusConditionContainer = value.GetComponent<IStatusConditionContainer>();

            _gameUnit = value.GetComponent<IGameUnit>();
        }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        if (_gameUnit == null)
        {
            // With no game unit, an authoritative entity asks the container to drop the condition,
            // while other clients just ignore it.
            if (_parent.GetComponent<Entity>().HasAuthority)
            {
                _statusConditionContainer.RemoveStatusCondition(parameters);
            }
            return;
        }

        StatusConditionTypeData statusConditionType = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);

        if (statusConditionType.applyTo[_gameUnit.UnitType] == false)
        {
            return;
        }

        string shieldId = parameters.StatusConditionId;
        // The amount is truncated to an integer hit count, so 2.9 gives 2 hits.
        int health = (int)StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, shieldId, StatusConditionType).amount[_gameUnit.UnitType];
        _shields.Insert(0, shieldId);
        // Dictionary.Add throws on a duplicate key, so an id must be removed before the same id
        // can be added again.
        _shieldParameters.Add(shieldId, parameters);
        _shieldHealth.Add(shieldId, health);
        UpdateComponents();
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (_gameUnit == null)
        {
            return;
        }
        string shieldId = parameters.StatusConditionId;
        // Removing an unknown id does nothing in all three collections.
        _shields.Remove(shieldId);
        _shieldParameters.Remove(shieldId);
        _shieldHealth.Remove(shieldId);
        UpdateComponents();
    }

    public float Priority
    {
        get { return 1; }
    }

    public float ModifyIncomingDamage(float damage)
    {
        float incomingDamage = damage;

        // Depleted shields are collected here and removal is requested only after the loop over
        // _shields has finished.
        List<string> shieldsToRemove = new List<string>();
        foreach (string shield in _shields)
        {
            int health = _shieldHealth[shield];

            // Shields at zero are skipped; the first one with hits cancels the whole hit whatever
            // its size, so damage 500 against a 1-hit shield returns 0, and the shield drops to 0
            // and is queued for removal.
            if (health > 0)
            {
                incomingDamage = 0f;

                health--;
                _shieldHealth[shield] = health;

                if (health <= 0)
                {
                    shieldsToRemove.Add(shield);
                }

                break; //Shield has already negated the damage, no need to process other shields.
            }
        }

        // Without authority, a depleted shield stays in the stack but is skipped by the hit check.
        if (_gameUnit.HasAuthority)
        {
            foreach (string shieldToRemove in shieldsToRemove)
            {
                StatusConditionParameters parameters = _shieldParameters.GetValue(shieldToRemove);
                _statusConditionContainer.RemoveStatusCondition(parameters);
            }
        }

        return incomingDamage;
    }

    private void UpdateComponents()
    {
        if (_shields.Count == 0)
        {
            // With no shields left, null type data is passed so the helper updates _shieldObjects
            // for the empty state.
            StatusConditionUtils.UpdateStatusConditionTypeDataObject(ResourceManager, UnityObjectManager, null, _parent, ref _shieldObjects);
            return;
        }
        string shieldId = _shields[0];

        StatusConditionUtils.UpdateStatusConditionTypeDataObject(ResourceManager, UnityObjectManager, StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, shieldId, StatusConditionType.Shield), _parent, ref _shieldObjects);
    }
}
