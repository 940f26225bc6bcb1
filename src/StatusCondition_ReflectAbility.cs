using Zenject;

/// <summary>
/// Marks the unit as reflecting abilities while the condition is active.
/// </summary>
public class StatusCondition_ReflectAbility : IStatusConditionHandler
{
    private IGameUnit GameUnit;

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
        // Dead units are left alone; the flag is only written on a living unit.
        if (GameUnit.IsAlive()) 
            ((Actor)GameUnit).IsReflectingAbility = true;
    }

    public void RemoveCondition(StatusConditionParameters parameters)
    {
        // No unit-type check here, so removal always clears the flag on a living unit.
        if (GameUnit.IsAlive()) 
            ((Actor)GameUnit).IsReflectingAbility = false;
    }
}
