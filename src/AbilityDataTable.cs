using System.Collections.Generic;

/// <summary>
/// Abilities by ability id, from DataFiles/abilityData.json.
/// </summary>
public class AbilityDataTable : Dictionary<string, AbilityData>
{
}
