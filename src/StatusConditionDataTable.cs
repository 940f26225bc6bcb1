using System.Collections.Generic;

/// <summary>
/// Status conditions by id, from DataFiles/statusConditionData.json.
/// </summary>
public class StatusConditionDataTable : Dictionary<string, StatusConditionData>
{
}
