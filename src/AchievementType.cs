/// <summary>
/// What an achievement counts; numbered as AchievementManager sends it to the server.
/// </summary>
public enum AchievementType
{
	AchieveVictories,
	PlayMatches,
	CollectUniqueCards,
	LevelUpDeckCards,
	EarnPlayerLevels,
	LevelUpGuardiansToFive
}
