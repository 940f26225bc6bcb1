using System.Collections.Generic;

/// <summary>
/// Achievements by achievement id, from DataFiles/achievementData.json.
/// </summary>
public class AchievementDataTable : Dictionary<string, AchievementData>
{
}
