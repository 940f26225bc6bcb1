/// <summary>
/// Quest definition: what completes it and what it rewards.
/// </summary>
public class QuestData
{
	public QuestType questType;
	public CompleteConditionType completeType;
	public string titleLocKey;
	public string descriptionLocKey;
	public int amountToComplete;
	public Rewards rewards;

	public class Rewards
	{
		public int hardCurrency;
		public int softCurrency;
		public int playerXP;
		public string weapon;
		public string chest;
	}
}
