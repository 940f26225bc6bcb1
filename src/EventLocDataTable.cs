using System.Collections.Generic;

/// <summary>
/// Event localisation rows by id, from DataFiles/eventLocData.json.
/// </summary>
public class EventLocDataTable : Dictionary<string, EventLocData>
{
}
