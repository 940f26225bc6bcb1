/// <summary>
/// A card's value for one display stat.
/// </summary>
public class DisplayStatValue
{
	public string statKey;
	public string statValue;
	public string headerValue;
	public string popupKey;
}
