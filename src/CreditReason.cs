/// <summary>
/// Why currency was credited.
/// </summary>
public enum CreditReason
{
	BattleResult,
	Achievement,
	AdReward,
	EventReward,
	LockedChest,
	MedalsChest,
	QuestReward,
	StorePurchase,
	LeagueEntryFee
}
