/// <summary>
/// Hero definition; unitId holds the hero's unit for each player level.
/// </summary>
public class HeroData
{
	public string factionId;
	public string[] unitId;
	public string battleButtonImagePath;
	public string battleButtonPrefabPath;
	public string battleIntroPrefabPath;
	public string battleResultsImagePath;
	public string deckPanelImage;
	public string heroInfoMenuImagePath;
	public string hudPortraitPath;
	public string weaponSelectMenuImagePath;
}
