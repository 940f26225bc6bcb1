/// <summary>
/// Gives peer IDs, display names and battle decks for both sides of a single-player match, with
/// optional loadout IDs.
/// </summary>
public interface ISinglePlayerManager
{
	int HostPeerId { get; }

	int ClientPeerId { get; }

	string PlayerDisplayName { get; }

	string EnemyDisplayName { get; }

	BattleDeck CreatePlayerBattleDeck(string loadoutId = null);

	BattleDeck CreateEnemyBattleDeck(
        string loadoutId = null,
        bool isTutorial = false,
        string playerHeroId = null);
}
