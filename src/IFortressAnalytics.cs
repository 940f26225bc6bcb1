/*
 * Sends named analytics events with optional data, a battle deck, and match results together with
 * both the local and the opponent deck.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Zenject;

public interface IFortressAnalytics
{
	/// <summary>
	/// eventData defaults to null, so an event may be sent with a name only.
	/// </summary>
	void SendEvent(string eventName, Dictionary<string, object> eventData = null);
	void SendBattleDeck(BattleDeck battleDeck);
	void SendMatchResults(BattleResultsMenuParams.MatchResult results, BattleDeck localDeck, BattleDeck opponentDeck);
}
