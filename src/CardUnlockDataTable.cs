using System.Collections.Generic;

/// <summary>
/// The medal level that unlocks a card, by card id, from DataFiles/cardUnlockData.json.
/// </summary>
public class CardUnlockDataTable : Dictionary<string, int>
{
}
