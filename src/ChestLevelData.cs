/// <summary>
/// What a chest of one level holds.
/// </summary>
public class ChestLevelData
{
	public int softCurrencyMin;
	public int softCurrencyMax;
	public int totalCards;
	public float artifactChance;
	public float rareChance;
	public float uncommonChance;
}
