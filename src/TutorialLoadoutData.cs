/// <summary>
/// Deck a tutorial match hands the player.
/// </summary>
public class TutorialLoadoutData
{
	public string heroId;
	public string weaponId;
	public string deckName;
	public string[] equippedCards;
}
