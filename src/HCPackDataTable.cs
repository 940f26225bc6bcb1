using System.Collections.Generic;

/// <summary>
/// Hard-currency packs by id, from DataFiles/hcPacksData.json.
/// </summary>
public class HCPackDataTable : Dictionary<string, HCPackData>
{
}
