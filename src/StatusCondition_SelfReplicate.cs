/*
 * Makes the unit replicate once when a self-replicate condition is added; removing it undoes
 * nothing.
 */
using Zenject;

public class StatusCondition_SelfReplicate : IStatusConditionHandler
{
    private IGameUnit GameUnit;

    [Inject]
    private IDataTableManager DataTableManager;

    public StatusConditionType StatusConditionType
    {
        get { return StatusConditionType.SelfReplicate; }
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

        // Only a living unit with authority replicates, and only when the data has an amount for
        // its type above 0.0001, so zero or tiny amounts are skipped; that amount is passed to
        // Replicate.
        if (GameUnit.IsAlive() && GameUnit.HasAuthority && statusConditionType.amount.ContainsKey(GameUnit.UnitType) && statusConditionType.amount[GameUnit.UnitType] > 0.0001f)
        {
            ((IActor)GameUnit).Replicate(statusConditionType.amount[GameUnit.UnitType]);
        }
    }

    public void RemoveCondition(StatusConditionParameters parameters) { }
}
