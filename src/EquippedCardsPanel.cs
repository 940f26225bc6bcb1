/*
 * Shows the cards of the current deck in a row of asynchronously instantiated card prefabs. After
 * injection it waits for the data cache, the decks manager and every card instance. It then
 * subscribes to equip changes for each slot and fills every slot once with its current card id.
 * All subscriptions are released in OnDestroy.
 */
using System.Linq;
using ModestTree;
using UnityEngine;
using UniRx;
using Zenject;

public class EquippedCardsPanel : MonoBehaviour {

	[SerializeField]
	private PrefabReference[] _deckCards;

	private IDecksManager DecksManager;
	[Inject]
	private IFortressDataCache FortressDataCache;

	private CompositeDisposable _disposables = new CompositeDisposable();

	[Inject]
	private void OnInject(DecksManagersFactory decksManagersFactory) {
		// The decks manager comes from the factory at injection, so it is set before the merged
		// stream below reads it.
		DecksManager = decksManagersFactory.Create();
		// Merge completes only when all three sources complete; the card source stops once every
		// card has an instance.
		Observable.Merge(new IObservable<Unit>[] {
			FortressDataCache.WhenReady(),
			DecksManager.WhenReady(),
			_deckCards.Select(card => card.Instantiated.Where(instance => instance != null).Take(1).AsUnitObservable()).Merge()
		}).DoOnCompleted(() => {
			// The slot indices come from DeckCardCount and are used to index _deckCards, so the
			// prefab array needs at least that many entries.
			for (int cardIndex = 0; cardIndex < DecksManager.DeckCardCount; ++cardIndex) {
				// The loop variable is copied so that each subscription keeps its own slot index.
				int copyCardIndex = cardIndex;
				DecksManager.ObserveCardEquipped(cardIndex).Subscribe(cardId => {
					UpdateDeckCard(copyCardIndex, cardId);
				}).AddTo(_disposables);
			}

			// This fills every slot once with its current card, because the subscriptions above
			// react only to later equip changes.
			UpdateDeck();
		}).Subscribe().AddTo(_disposables);
	}

	private void UpdateDeck() {
		for (int cardIndex = 0; cardIndex < _deckCards.Length; ++cardIndex) {
			UpdateDeckCard(cardIndex, DecksManager.GetDeckCardIdForSlot(cardIndex));
		}
	}

	private void UpdateDeckCard(int index, string cardId) {
		// This dereferences the instance directly, which is valid only after the readiness wait in
		// OnInject.
		IDeckCardController cardController = _deckCards[index].Instantiated.Value.GetComponent<IDeckCardController>();
		cardController.CardId = cardId;
	}

	private void OnDestroy() {
		_disposables.Dispose();
	}
}
