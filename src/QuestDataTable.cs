using System.Collections.Generic;

/// <summary>
/// Quests by quest id, from DataFiles/questData.json.
/// </summary>
public class QuestDataTable : Dictionary<string, QuestData>
{
}
