/// <summary>
/// Hard-currency pack sold for real money, with its store product ids.
/// </summary>
public class HCPackData
{
	public string title;
	public string imagePath;
	public int hcReward;
	public float usdCost;
	public string unityProductId;
	public string appleProductId;
	public string googleProductId;
	public int sortPriority;
}
