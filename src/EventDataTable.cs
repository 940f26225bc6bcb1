using System.Collections.Generic;

/// <summary>
/// Front-end events by event id, from DataFiles/eventData.json.
/// </summary>
public class EventDataTable : Dictionary<string, EventData>
{
}
