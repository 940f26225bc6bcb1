using System.Collections.Generic;

/// <summary>
/// Cards by card id, from DataFiles/cardData.json.
/// </summary>
public class CardDataTable : Dictionary<string, CardData>
{
}
