/// <summary>
/// Rarity definition; levelData holds one entry per card level.
/// </summary>
public class RarityData
{
	public string rarityText;
	public string textColor;
	public string iconPath;
	public RarityLevelData[] levelData;
}
