/// <summary>
/// Soft-currency pack bought with hard currency.
/// </summary>
public class SCPackData
{
	public string title;
	public string imagePath;
	public string popupImagePath;
	public int scReward;
	public int hcCost;
	public string selectAudio;
	public int sortPriority;
}
