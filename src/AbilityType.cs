/// <summary>
/// How an ability is reached: a unit's basic attack, a deck or weapon card, an emote.
/// </summary>
public enum AbilityType
{
	Basic,
	BasicAttack,
	Deck,
	Dynamic,
	Emote,
	Weapon
}
