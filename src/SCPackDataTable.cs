using System.Collections.Generic;

/// <summary>
/// Soft-currency packs by id, from DataFiles/scPacksData.json.
/// </summary>
public class SCPackDataTable : Dictionary<string, SCPackData>
{
}
