/// <summary>
/// Achievement definition; the arrays hold one entry per achievement level.
/// </summary>
public class AchievementData
{
	public string achievementId;
	public AchievementType achievementType;
	public AchievementAccumulationType accumulationType;
	public int[] amountRequired;
	public int[] rewardXP;
	public int[] rewardHC;
	public string[] googleAchievementIds;
	public string achievementTitleLocKey;
	public string achievementDescriptionLocKey;
}
