using System.Collections.Generic;

/// <summary>
/// Status condition definition: its effects by type and how long it lasts.
/// </summary>
public class StatusConditionData
{
	public Dictionary<StatusConditionType, StatusConditionTypeData> statusConditionTypes;
	public float duration;
	public float? numberOfBasicAttacks;
}
