/*
 * Stuns a unit while any stun id is active: it blocks movement, basic attacks and ability use,
 * interrupts abilities, and for structures lengthens cooldowns while stunned and resets them
 * afterwards. Active ids sit in a set; each add or remove recomputes through UpdateComponents,
 * which calls SetStunned and creates or destroys a single effect object. The permissions in force
 * before the stun are captured the first time SetStunned touches them and restored from those
 * cached values. The effect prefab path is read from design data at injection, so a missing path
 * means stuns run without a visual.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class StatusCondition_Stun : IStatusConditionHandler
{
    /// <summary>
    /// Because this is a set, adding the same id twice counts once, and a single removal of that id
    /// can end the stun.
    /// </summary>
    private readonly HashSet<string> _activeStuns = new HashSet<string>(); 

    /// <summary>
    /// Null until the first SetStunned call, then holds the permission to restore when the stun
    /// ends.
    /// </summary>
    private bool? _couldMove;
    private bool? _couldUseAbilities;
    private bool? _couldBasicAttack;

    private IGameUnit GameUnit;
    private GameObject _stunPrefab;
    private GameObject _stunObject;
    private IAbilityController _abilityController;
    private IMover _mover;
    private IActor _actor;
    private Transform _parent;

    [Inject]
    private IUnityObjectManager UnityObjectManager;
    [Inject]
    private IDataTableManager DataTableManager;

    public StatusConditionType StatusConditionType
    {
        get { return StatusConditionType.Stun; }
    }

    public UnityEngine.GameObject Target
    {
        set
        {
            _parent = value.transform;
            _mover = value.GetComponent<IMover>();
            _actor = value.GetComponent<IActor>();
            _abilityController = value.GetComponent<IAbilityController>();
            GameUnit = value.GetComponent<IGameUnit>();
        }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        // Rejected only when all three components are missing; if any one is present, the stun
        // goes ahead.
        if (_abilityController.IsNull() && _mover.IsNull() && _actor.IsNull())
        {
            Debug.LogError("Stun addition rejected due to lack of necessary components");
            return;
        }

        var statusConditionType = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);

        if (statusConditionType.applyTo[GameUnit.UnitType] == false)
        {
            return;
        }

        _activeStuns.Add(parameters.StatusConditionId);
        UpdateComponents();
    }

    /// <summary>
    /// Skips the unit-type check, so a knockback stun applies whatever the type data says.
    /// </summary>
    public void AddConditionDueToKnockBack(StatusConditionParameters parameters)
    {
        if (_abilityController.IsNull() && _mover.IsNull() && _actor.IsNull())
        {
            Debug.LogError("Stun removal rejected due to lack of necessary components");
            return;
        }

        _activeStuns.Add(parameters.StatusConditionId);
        UpdateComponents();
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        if (_abilityController.IsNull() && _mover.IsNull() && _actor.IsNull())
        {
            Debug.LogError("Stun removal rejected due to lack of necessary components");
            return;
        }

        _activeStuns.Remove(parameters.StatusConditionId);

        // When the set is empty, UpdateComponents also calls SetStunned(false), so this call
        // repeats the same restoration.
        if(_activeStuns.Count < 1)
        {
            SetStunned(false);
        }

        UpdateComponents();
    }

    [Inject]
    private void OnInject(IDesignDataManager designDataManager, IResourceManager resourceManager)
    {
        string prefabPath = designDataManager.GetCachedValue<string>("Stun.EffectPrefabPath");
        if (!string.IsNullOrEmpty(prefabPath))
        {
            _stunPrefab = resourceManager.LoadAsset<GameObject>(prefabPath);
        }
    }

    private void UpdateComponents()
    {
        bool stunned = _activeStuns.Count > 0;

        SetStunned(stunned);

        // At most one effect instance exists; overlapping stuns share it.
        if (stunned && _stunPrefab != null && _stunObject == null)
        {
            _stunObject = UnityObjectManager.Instantiate(_stunPrefab, _parent);
            _stunObject.transform.ClearLocalPositionAndRotation();
        }
        else if (!stunned && _stunObject != null)
        {
            UnityObjectManager.Destroy(_stunObject);
            _stunObject = null;
        }
    }

    private void SetStunned(bool stunned)
    {
        if(_actor.IsAlive())
        {
            if(_mover.IsAlive())
            {
                // The movement baseline comes from the unit type rather than the current
                // AllowMovement: a structure is never allowed to move, and any other unit gets
                // true back.
                if (_couldMove.HasValue == false)
                {
                    if (_actor.UnitData.unitType != UnitType.Structure)
                    {
                        _couldMove = true;
                    }
                    else
                    {
                        _couldMove = false;
                    }
                }

                _mover.AllowMovement = !stunned && _couldMove.Value;
            }

            // Captured on first use, so a unit that couldn't basic attack before being stunned
            // stays unable to afterwards.
            if (_couldBasicAttack.HasValue == false)
            {
                _couldBasicAttack = _actor.AllowBasicAttack;
            }
            _actor.AllowBasicAttack = !stunned && _couldBasicAttack.Value;

            ((Actor)_actor).Stunned = stunned;
            // Runs on every recompute while stunned, including a new stun added on top or a
            // removal that leaves other stuns active.
            if (stunned)
            {    
                ((Actor) _actor).AbilityController.Interrupt();
            }

            // structures should have their cooldowns extended when stunned.
            if (_actor.UnitType == UnitType.Structure)
            {
                if (stunned)
                {
                    ((Actor)_actor).AbilityController.ElongateCooldowns();
                }
                else
                {
                    ((Actor)_actor).AbilityController.ResetCooldowns();
                }
            }
        }
        // Handled apart from the actor branch, so ability use is still gated when the actor is
        // absent or not alive.
        if(_abilityController.IsAlive())
        {
            if(_couldUseAbilities.HasValue == false)
            {
                _couldUseAbilities = _abilityController.AllowAbilityUse;
            }

            _abilityController.AllowAbilityUse = !stunned && _couldUseAbilities.Value;
        }
    }
}
