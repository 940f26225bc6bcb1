using System.Collections.Generic;

/// <summary>
/// Rarities by rarity, from DataFiles/rarityData.json.
/// </summary>
public class RarityDataTable : Dictionary<RarityType, RarityData>
{
}
