using System.Collections.Generic;

/// <summary>
/// Store chests by chest id, from DataFiles/storeChestData.json.
/// </summary>
public class StoreChestDataTable : Dictionary<string, StoreChestData>
{
}
