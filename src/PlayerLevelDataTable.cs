using System.Collections.Generic;

/// <summary>
/// Player levels by level number, from DataFiles/playerLevelData.json.
/// </summary>
public class PlayerLevelDataTable : Dictionary<int, PlayerLevelData>
{
}
