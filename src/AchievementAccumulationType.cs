/// <summary>
/// Whether claiming an achievement level spends its progress (SingleLevel) or keeps the running
/// total (Cumulative).
/// </summary>
public enum AchievementAccumulationType
{
	Cumulative,
	SingleLevel
}
