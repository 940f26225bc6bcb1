/*
 * Declares lookups of participant ids, connected ids, and each player's deck and display name,
 * plus deck updates.
 */
using System.Collections.Generic;

public interface IBattleMatchParticipants {
IEnumerable<string> Participants { get; }
BattleDeck GetBattleDeckForPlayerId(string playerId);
string GetDisplayNameForPlayerId(string playerId);
IEnumerable<string> ConnectedParticipants { get; }
void UpdateBattleDeckForPlayer(string participantId, BattleDeck battleDeck);
}
