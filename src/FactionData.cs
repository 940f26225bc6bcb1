/// <summary>
/// Faction definition: its battle scene halves and art, music, and creeps by spawn slot.
/// </summary>
public class FactionData
{
	public string sceneTop;
	public string sceneBottom;
	public string sceneTexture;
	public string sceneLightmap;
	public string[] gateByLevel;
	public string[] coreByLevel;
	public string frontEndMusicClipPath;
	public string cardBackPath;
	public string cardRewardBackPath;
	public string airCreep;
	public string armorCreep;
	public string infantryCreep;
	public string specialCreep;
}
