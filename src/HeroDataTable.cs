using System.Collections.Generic;

/// <summary>
/// Heroes by hero id, from DataFiles/heroData.json.
/// </summary>
public class HeroDataTable : Dictionary<string, HeroData>
{
}
