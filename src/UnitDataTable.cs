using System.Collections.Generic;

/// <summary>
/// Units by unit id, from DataFiles/unitData.json.
/// </summary>
public class UnitDataTable : Dictionary<string, UnitData>
{
}
