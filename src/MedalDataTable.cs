/// <summary>
/// From DataFiles/medalData.json: the least medal count of each medal level, and the text key
/// describing each level.
/// </summary>
public class MedalDataTable
{
	public int[] MedalData;
	public string[] MedalLevelDescription;
}
