/// <summary>
/// Chest sold in the store; its hard-currency cost by medal level.
/// </summary>
public class StoreChestData
{
	public string title;
	public string imagePath;
	public int sortPriority;
	public int[] medalLevelToCost;
}
