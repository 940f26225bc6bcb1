using System.Collections.Generic;

/// <summary>
/// Credits screen entries by id, from DataFiles/creditsData.json.
/// </summary>
public class CreditsDataTable : Dictionary<string, CreditsData>
{
}
