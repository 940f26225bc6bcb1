/// <summary>
/// How a card stat is shown: its icon and the text keys around its value.
/// </summary>
public class DisplayStat
{
	public string iconPath;
	public string currentLocKey;
	public string compareLocKey;
	public string headerLocKey;
}
