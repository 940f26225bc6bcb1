/// <summary>
/// Cards and soft currency needed to upgrade a card of one rarity from one level, and the XP it gives.
/// </summary>
public class RarityLevelData
{
	public int cardCount;
	public int costToUpgrade;
	public int? playerXPReward;
}
