/// <summary>
/// Card rarity; the number orders cards from common to legendary.
/// </summary>
public enum RarityType
{
	Common,
	Uncommon,
	Rare,
	Legendary,
	Weapon
}
