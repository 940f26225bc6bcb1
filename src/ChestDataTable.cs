using System.Collections.Generic;

/// <summary>
/// Chests by chest id, from DataFiles/chestData.json.
/// </summary>
public class ChestDataTable : Dictionary<string, ChestData>
{
}
