/*
 * Tracks who is playing the current battle and holds each player's battle deck as JSON. On
 * injection it subscribes to the coordinator's match-found and match-ended streams. Match found
 * rebuilds a peer-id-to-participant map and a user-id-to-deck map, either from a locally built
 * single-player pair (the local user plus "ENEMY") or from the message's participants and script
 * data. Match ended empties both maps. The queries read those maps: spectator mode narrows them to
 * the pending match's two users, and the connected query filters by the realtime session's active
 * peers.
 */
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.RT;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;
using System.Linq;

public class BattleMatchParticipants : IBattleMatchParticipants
{
	[Inject] CurrentMatchParameters CurrentMatchParameters;
	[Inject] GameSparksRTUnity RTSession;
	[Inject] IAuthentication Authentication;
	[Inject] IBattleMatchCoordinator BattleMatchCoordinator;
	[Inject] ICardUtility CardUtility;
	[Inject] ILocalizationManager LocalizationManager;
	[Inject] ISinglePlayerManager SinglePlayerManager;
	[Inject] IStringLookup StringLookup;
	[Inject] IPendingMatchManager PendingMatchManager;
	
	/// <summary>
	/// The result is a lazy query over the peer map, so it reflects the map's contents at the time
	/// it is enumerated.
	/// </summary>
	public IEnumerable<string> Participants
	{
		get
		{
			if (CurrentMatchParameters.SpectatorMode)
			{
				string player1 = PendingMatchManager.CurrentPendingMatch.Value.UserId;
				string player2 = PendingMatchManager.CurrentPendingMatch.Value.OpponentId;
				return ParticipantsByPeerId.Select(kvp => kvp.Value.UserId).Where(id => id.Equals(player1) || id.Equals(player2));
			}
			return ParticipantsByPeerId.Select(kvp => kvp.Value.UserId);
		}
	}

	public BattleDeck GetBattleDeckForPlayerId (string playerId)
	{
		// Each call deserializes the stored JSON, so every caller gets its own BattleDeck
		// instance, and an id with no entry throws KeyNotFoundException.
		return JsonConvert.DeserializeObject<BattleDeck>(_matchData[playerId]);
	}

	public string GetMatchDataForPlayerId(string playerId)
	{
		Debug.LogError("Replace with GetBattleDeckForPlayerId");
		return _matchData[playerId];
	}

	public string GetDisplayNameForPlayerId(string playerId)
	{
		// Finds the peer id by a linear scan for the matching user id, then reads the display name
		// through that key.
		int? peerId = null;
		foreach(var kvp in ParticipantsByPeerId) {
			if (kvp.Value.UserId == playerId) {
				peerId = kvp.Key;
				break;
			}
		}
		if (peerId == null)
		{
			Debug.LogWarning("Unable to get name for playerId: " + playerId);
			return LocalizationManager.Localize("unknown_player_name");
		}
		return ParticipantsByPeerId[(int)peerId].DisplayName;
	}

	public IEnumerable<string> ConnectedParticipants
	{
		get
		{
			// In single player every map entry counts as connected, and RTSession is not
			// consulted.
			if (CurrentMatchParameters.SinglePlayer)
			{
				return ParticipantsByPeerId.Select(kvp => kvp.Value.UserId);
			}
			if (CurrentMatchParameters.SpectatorMode)
			{
				string player1 = PendingMatchManager.CurrentPendingMatch.Value.UserId;
				string player2 = PendingMatchManager.CurrentPendingMatch.Value.OpponentId;
				return ParticipantsByPeerId.Where(kvp => RTSession.ActivePeers.Contains(kvp.Key)).Select(kvp => kvp.Value.UserId).Where(id => id.Equals(player1) || id.Equals(player2));
			}
			return ParticipantsByPeerId.Where(kvp => RTSession.ActivePeers.Contains(kvp.Key)).Select(kvp => kvp.Value.UserId);
		}
	}

	public void UpdateBattleDeckForPlayer(string participantId, BattleDeck battleDeck)
	{
		// Every write path here applies loyalty before serializing, so stored decks always carry
		// it.
		CardUtility.UpdateBattleDeckWithLoyalty(battleDeck);
		_matchData[participantId] = JsonConvert.SerializeObject(battleDeck);
	}

	public void Dispose()
	{
		_disposables.Clear();
	}

	private void OnMatchFound(MatchFoundMessage msg)
	{
		// A fresh dictionary replaces the one OnMatchEnded set to null, so deck queries work again
		// from this point.
		ParticipantsByPeerId.Clear();
		_matchData = new Dictionary<string, string>();
		if (CurrentMatchParameters.SinglePlayer)
		{
			var toParticipants = Functional.Lambda((string displayName, string id, int peerId) => new Participant { DisplayName = displayName, UserId = id, PeerId = peerId });

			string playerDeckId = CurrentMatchParameters.PlayerLoadoutId;
			string enemyDeckId = CurrentMatchParameters.EnemyLoadoutId;
			BattleDeck playerDeck = SinglePlayerManager.CreatePlayerBattleDeck(playerDeckId);
			// The enemy deck is built using the player's selected hero card id.
			BattleDeck enemyDeck = SinglePlayerManager.CreateEnemyBattleDeck(enemyDeckId, CurrentMatchParameters.IsTutorial, playerDeck.SelectedHeroId.cardId);
			
			CardUtility.UpdateBattleDeckWithLoyalty(playerDeck);
			CardUtility.UpdateBattleDeckWithLoyalty(enemyDeck);

			if (!CurrentMatchParameters.IsTutorial)
			{
				enemyDeck.PlayerLevel = playerDeck.PlayerLevel;

				// Unity's integer Range excludes its upper bound, so 30 medals picks from -20 to
				// 79, and any negative result is clamped to 0 on the next line.
				int randomMedals = UnityEngine.Random.Range(playerDeck.PlayerMedals - 50, playerDeck.PlayerMedals + 50);
				randomMedals = randomMedals < 0 ? 0 : randomMedals;
				enemyDeck.PlayerMedals = randomMedals;

				enemyDeck.SelectedHeroId.level = playerDeck.SelectedHeroId.level;
			}

			int hostPeerId = SinglePlayerManager.HostPeerId;
			// The enemy's user id is the literal "ENEMY", which is also its _matchData key, so
			// deck and name lookups by "ENEMY" both resolve.
			ParticipantsByPeerId[hostPeerId] = toParticipants(SinglePlayerManager.PlayerDisplayName, Authentication.UserId, hostPeerId);
			int enemyPeerId = SinglePlayerManager.ClientPeerId;
			// If the enemy deck has no name, the name of its hero card is used instead.
			ParticipantsByPeerId[enemyPeerId] = toParticipants(enemyDeck.DeckName ?? CardUtility.GetCardName(enemyDeck.SelectedHeroId.cardId), "ENEMY", enemyPeerId);
			_matchData.Add(Authentication.UserId, JsonConvert.SerializeObject(playerDeck));
			_matchData.Add("ENEMY", JsonConvert.SerializeObject(enemyDeck));
		}
		else
		{
			// Only participants with a peer id are added, because the map is keyed by peer id.
			foreach (var participant in msg.Participants.Where(p => p.PeerId != null))
			{
				StringLookup.Cache(participant.Id);
				ParticipantsByPeerId[(int)participant.PeerId] = new Participant(participant);
				// Each deck arrives in the message's script data under the participant's id, and
				// it is round-tripped through BattleDeck so loyalty can be applied.
				string json = msg.ScriptData.GetGSData(participant.Id).JSON;
				BattleDeck battleDeck = JsonConvert.DeserializeObject<BattleDeck>(json);
				CardUtility.UpdateBattleDeckWithLoyalty(battleDeck);
				// Add throws if the same participant id appears twice.
				_matchData.Add(participant.Id, JsonConvert.SerializeObject(battleDeck));
			}
		}
	}

	private void OnMatchEnded()
	{
		ParticipantsByPeerId.Clear();
		// Until the next match found, deck queries fail because _matchData is null.
		_matchData = null;
	}

	[Inject]
	private void OnInject()
	{
		// Both subscriptions are held in _disposables and released by Dispose.
		BattleMatchCoordinator.ObserveMatchFound().Subscribe<MatchFoundMessage>(OnMatchFound).AddTo(_disposables);
		BattleMatchCoordinator.ObserveMatchEnded().Subscribe(_ => OnMatchEnded()).AddTo(_disposables);
	}

	private Dictionary<string, string> _matchData;
	private Dictionary<int, Participant> ParticipantsByPeerId = new Dictionary<int, Participant>();
	private CompositeDisposable _disposables = new CompositeDisposable();

	/// <summary>
	/// Participant is a value type, so the map holds copies of it.
	/// </summary>
	private struct Participant
	{
		public string DisplayName;
		public string UserId;
		public int PeerId;

		public Participant(MatchFoundMessage._Participant rtParticipant)
		{
			DisplayName = rtParticipant.DisplayName;
			UserId = rtParticipant.Id;
			// If there is no peer id, it is stored as -1.
			PeerId = rtParticipant.PeerId == null ? -1 : (int)rtParticipant.PeerId;
		}
	}
}
