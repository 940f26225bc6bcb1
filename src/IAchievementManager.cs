using UniRx;

/// <summary>
/// The player's progress on each achievement, and claiming its next level.
/// </summary>
public interface IAchievementManager
{
	IObservable<Unit> WhenReady();
	IObservable<string> ObserveUpgradeApproved();
	IObservable<string> ObserveUpgradeRejected();
	int GetAchievementPotential(string achievementId);
	int GetAchievementLevel(string achievementId);
	bool CanUpgradeAchievement(string achievementId);
	void UpgradeAchievement(string achievementId);
}
