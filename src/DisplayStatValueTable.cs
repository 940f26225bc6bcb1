using System.Collections.Generic;

/// <summary>
/// A card's display stat values by id, from DataFiles/displayStatValueData.json.
/// </summary>
public class DisplayStatValueTable : Dictionary<string, List<DisplayStatValue>>
{
}
