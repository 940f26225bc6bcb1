/*
 * Keeps a unit's ability-reflect flag on while at least one reflect condition that applies to its
 * type is active. Conditions are counted rather than tracked by id, so overlapping sources share
 * one flag and it clears only when the count returns to zero.
 */
using Zenject;

public class StatusCondition_ReflectAbility : IStatusConditionHandler
{
    private IGameUnit GameUnit;

    private int ActiveConditionCount;

    [Inject]
    private IDataTableManager DataTableManager;

    public StatusConditionType StatusConditionType
    {
        get { return StatusConditionType.ReflectAbility; }
    }

    public UnityEngine.GameObject Target
    {
        set { GameUnit = value.GetComponent<IGameUnit>(); }
    }

    public void AddCondition(StatusConditionParameters parameters)
    {
        
        StatusConditionTypeData statusConditionType = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);

        if (statusConditionType.applyTo[GameUnit.UnitType] == false)
        {
            return;
        }
        // The count rises even when the unit is dead, although the flag is only written on a
        // living unit.
        ActiveConditionCount++;
        if (GameUnit.IsAlive()) 
            ((Actor)GameUnit).IsReflectingAbility = true;
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        StatusConditionTypeData statusConditionType = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);

        if (statusConditionType.applyTo[GameUnit.UnitType] == false)
        {
            return;
        }
        // Guards against going below zero when removals outnumber additions; with two active, one
        // removal leaves 1 and returns early.
        if (ActiveConditionCount > 0)
            ActiveConditionCount--;
        if (ActiveConditionCount > 0)
            return;
        // The flag is cleared on a living unit once no reflect condition remains.
        if (GameUnit.IsAlive()) 
            ((Actor)GameUnit).IsReflectingAbility = false;
    }
}
