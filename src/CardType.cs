/// <summary>
/// Kind of card. Hero keeps its cards by the number of the type, and deck cards under 2.
/// </summary>
public enum CardType
{
	Hero,
	Weapon,
	Deck,
	Emote
}
