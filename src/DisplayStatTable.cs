using System.Collections.Generic;

/// <summary>
/// Display stats by id, from DataFiles/displayStatData.json.
/// </summary>
public class DisplayStatTable : Dictionary<string, DisplayStat>
{
}
