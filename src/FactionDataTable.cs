using System.Collections.Generic;

/// <summary>
/// Factions by faction id, from DataFiles/factionData.json.
/// </summary>
public class FactionDataTable : Dictionary<string, FactionData>
{
}
