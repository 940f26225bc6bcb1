/*
 * Keeps the player's hero, per-hero deck and card collection in memory, loaded as JSON from save
 * data and kept in step with the server through GameSparks requests. Once save data is ready,
 * OnInject deserializes the state and marks the manager ready. Until then the Data-based members
 * have nothing to read. Setters and upgrades change local state first, raise the matching events
 * for UI observers, then send a request whose response is ignored. CurrentDeck is looked up by the
 * selected hero, so changing hero swaps the equipped cards and weapon along with it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Zenject;
using GameSparks.Api.Requests;
using UniRx;
using GameSparks.Core;

/*! @addtogroup DataCache DataCache
 *  @{
 */
//! Store the current loadout for cards, heroes, and weapons. Server sync.
public class DecksManager : IDecksManager, IDisposable
{
	public event Action OnClearWeaponSelectMenu;
	/// <summary>
	/// Lets UI code holding a weapon selection menu close it when a card upgrade fails for lack of
	/// gold.
	/// </summary>
	public IObservable<Unit> GetClearWeaponSelectMenuObservable()
	{
		return Observable.FromEvent(
			handle => OnClearWeaponSelectMenu += handle,
			handle => OnClearWeaponSelectMenu -= handle);
	}

	//! Data that we persist upstream in the data cache
	[Serializable]
	public class DecksManagerData
	{
		/// <summary>
		/// Also the key into Decks, so each hero has its own deck.
		/// </summary>
		public string SelectedHeroId;
		public Dictionary<string, DeckData> Decks;
		/// <summary>
		/// A card id is present here only once the card has been awarded at least once; level
		/// starts at 0.
		/// </summary>
		public Dictionary<string, OwnedCardData> OwnedCards;
	}

	//! Stores the equipped cards and weapon for a specific deck
	[Serializable]
	public class DeckData
	{
		public string[] EquippedCards;
		public string EquippedWeapon;
	}

	//! Stores the upgraded status and number owned of each card
	[Serializable]
	public class OwnedCardData
	{
		public int Level;
		public int OwnedCount;
	}

	/// <summary>
	/// Slot count assumed by the loops below; each deck's EquippedCards array is indexed from 0 to
	/// 7.
	/// </summary>
	const int kDeckCardCount = 8;
	/// <summary>
	/// Null until OnInject has deserialized save data.
	/// </summary>
	DecksManagerData _decksManagerData;

	bool _isReady;
	/// <summary>
	/// Cleared after its one firing in OnReady, so late subscribers rely on _isReady instead.
	/// </summary>
	event Action _onReady;

	event Action<string> _onCardUnlocked;
	event Action<string> _onHeroChanged;
	event Action<string> _onHeroUpgraded;
	event Action<string> _onHeroUpgradedToFourOrHigher;
	event Action<string> _onWeaponChanged;
	event Action<int> _onCardEquipped;
	event Action<int> _onDeckCardEquipped;
	event Action<string> _onCardChanged;
	event Action<string> _onCardUpgraded;

	[Inject] IInstanceProvider InstanceProvider;
	[Inject] ICardUtility CardUtility;
	[Inject] IFortressDataCache FortressDataCache;
	[Inject] IGameSparksManager GameSparksManager;
	[Inject] ICurrencyManager CurrencyManager;
	[Inject] IPlayerLevelManager PlayerLevelManager;
	[Inject] IMenuStack MenuStack;
	[Inject (Id = "PopupStack")] IMenuStack PopupStack;
	[Inject] IFrontEndMessageManager FrontEndMessageManager;
	[Inject] IQuestManager QuestManager;
	[Inject] IServerTime ServerTime;
	[Inject] ILocalizationManager LocalizationManager;
	/// <summary>
	/// Holds the UpgradeCard request subscriptions and the save-data subscription, all released in
	/// Dispose.
	/// </summary>
	CompositeDisposable _disposables = new CompositeDisposable();

	public IObservable<Unit> WhenReady()
	{
		// Already loaded: emit one Unit right away rather than wait for an event that has already
		// fired.
		if(_isReady)
		{
			return Observable.ReturnUnit();
		}
		// Take(1) completes the sequence after the single ready signal.
		return Observable.FromEvent(
				handle => _onReady += handle,
				handle => _onReady -= handle)
			.Take(1);
	}

	public IObservable<string> ObserveCardUnlocked()
	{
		return Observable.FromEvent<string>(
			handle => _onCardUnlocked += handle,
			handle => _onCardUnlocked -= handle);
	}

	public IObservable<string> ObserveHeroChanged()
	{
		return Observable.FromEvent<string>(
			handle => _onHeroChanged += handle,
			handle => _onHeroChanged -= handle);
	}

	public IObservable<string> ObserveHeroUpgraded()
	{
		return Observable.FromEvent<string>(
			handle => _onHeroUpgraded += handle,
			handle => _onHeroUpgraded -= handle);
	}

	public IObservable<string> ObserveHeroUpgradedToFourOrHigher()
	{
		return Observable.FromEvent<string>(
			handle => _onHeroUpgradedToFourOrHigher += handle,
			handle => _onHeroUpgradedToFourOrHigher -= handle);
	}

	public IObservable<string> ObserveWeaponChanged()
	{
		return Observable.FromEvent<string>(
			handle => _onWeaponChanged += handle,
			handle => _onWeaponChanged -= handle);
	}

	/// <summary>
	/// Filters the shared card-changed stream down to one id, e.g. only "card_a" changes pass for
	/// ObserveCardChanged("card_a").
	/// </summary>
	public IObservable<Unit> ObserveCardChanged(string cardId)
	{
		return ObserveAnyCardChanged()
			.Where(changedCardId => changedCardId == cardId)
			.AsUnitObservable();
	}

	public IObservable<string> ObserveAnyCardChanged()
	{
		return Observable.FromEvent<string>(
			handle => _onCardChanged += handle,
			handle => _onCardChanged -= handle);
	}

	public IObservable<string> ObserveAnyCardUpgraded()
	{
		return Observable.FromEvent<string>(
			handle => _onCardUpgraded += handle,
			handle => _onCardUpgraded -= handle);
	}

	/// <summary>
	/// Maps the slot index to the card now in that slot, read at emit time, so observers get the
	/// new id.
	/// </summary>
	public IObservable<string> ObserveCardEquipped(int index)
	{
		return ObserveAnyCardEquipped()
			.Where(i => i == index)
			.Select(GetDeckCardIdForSlot);
	}

	public IObservable<int> ObserveAnyCardEquipped()
	{
		return Observable.FromEvent<int>(
			handle => _onCardEquipped += handle,
			handle => _onCardEquipped -= handle);
	}

	public IObservable<int> ObserveDeckCardEquipped()
	{
		return Observable.FromEvent<int>(
			handle => _onDeckCardEquipped += handle,
			handle => _onDeckCardEquipped -= handle);
	}

	public IObservable<OpenChest> OpenChest(string chestId, CreditReason creditReason, IObservable<OpenChest> openChestObservable, string levelText = "")
	{
		//Make all responses hot so they take effect immediately and independently of whether anyone subscribes to the observable
		var publishedObservable = openChestObservable
			.Do(openChest => 
			{
				AwardOpenChest(openChest, creditReason);
			})
			.Publish();

		// Replay stores every result so the message manager and the caller both see it whenever
		// they subscribe.
		var replayedObservable = publishedObservable.Replay();

		// The replay is connected before the source so it is already listening when the first
		// result arrives.
		replayedObservable.Connect();
		publishedObservable.Connect();

		var frontEndGameState = InstanceProvider.Get<IFrontEndGameState>();
		// The front-end state is optional; when no instance is provided, the blocker step is
		// skipped.
		if(frontEndGameState != null) frontEndGameState.SetChestOpenBlockerEnabled(true);

		FrontEndMessageManager.AddOpenChest(chestId, replayedObservable, levelText);

		return replayedObservable;
	}

	/// <summary>
	/// Adds each count to the player's collection and raises unlocked for new ids and changed for
	/// every id awarded.
	/// </summary>
	public void AwardCards(Dictionary<string, int> cards)
	{
		foreach(var pair in cards)
		{
			var cardId = pair.Key;
			var cardCount = pair.Value;

			var cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);

			// Cards with a release time later than server time are logged and skipped, so they are
			// neither stored nor announced.
			if( cardData.comingDateTime != null )
			{
				if( cardData.comingDateTime.CompareTo( ServerTime.Time ) > 0 )
				{
					Debug.LogError("A Coming-Soon card was attempted to be awarded!");
					continue;
				}
			}

			var ownedCardData = Data.OwnedCards.TryGetValue(cardId);
			if(ownedCardData != null)
			{
				ownedCardData.OwnedCount += cardCount;
			}
			else
			{
				// First copy of a card: stored at level 0 with the awarded count, then announced
				// as unlocked.
				Data.OwnedCards[cardId] = new OwnedCardData()
				{
					Level = 0,
					OwnedCount = cardCount,
				};
				_onCardUnlocked.SafeEvaluate(cardId);
			}

			_onCardChanged.SafeEvaluate(cardId);
		}
	}

	/// <summary>
	/// Throws ArgumentException for an id missing from the hero table before changing anything.
	/// </summary>
	public void SetSelectedHero(string heroId, bool isTutorial = false)
	{
		ValidateHero(heroId);
		// Events fire only on a real change, but the server request below is sent either way.
		if(Data.SelectedHeroId != heroId)
		{
			Data.SelectedHeroId = heroId;
			_onHeroChanged.SafeEvaluate(heroId);
			_onWeaponChanged.SafeEvaluate(GetWeaponCardId());
			// Every slot is announced because the deck behind CurrentDeck switches with the hero.
			for(var i=0; i < kDeckCardCount; i++)
			{
				_onCardEquipped.SafeEvaluate(i);
			}
		}
		GameSparksManager
			.SendRequest("DecksManager", "SetSelectedHero", "heroId", heroId, "isTutorialSelect", isTutorial.ToString())
			.Subscribe();
	}


	public bool IsDeckCardEquipped(string deckCardId)
	{
		return CurrentDeck.EquippedCards.Contains(deckCardId);
	}
		
	public string GetSelectedHero()
	{
		return Data.SelectedHeroId;
	}

	public int DeckCardCount
	{
		get { return kDeckCardCount; }
	}

	public IEnumerable<string> EquippedCards
	{
		get { return CurrentDeck.EquippedCards; }
	}

	public void SetDeckCardIdForSlot(string deckCardId, int deckSlotIndex)
	{
		ValidateCard(deckCardId, CardType.Deck);
		// One card may sit in only one slot; equipping a card already in any slot throws and
		// leaves the deck unchanged.
		for(var i=0; i < DeckCardCount; i++)
		{
			if(CurrentDeck.EquippedCards[i] == deckCardId)
			{
				throw new ArgumentNullException("deckCardId", "Can not equip a card that is already equipped");
			}
		}
		CurrentDeck.EquippedCards[deckSlotIndex] = deckCardId;
		_onCardEquipped.SafeEvaluate(deckSlotIndex);
		// Raised alongside the general slot event, so listeners on either stream see a slot set
		// from here.
		_onDeckCardEquipped.SafeEvaluate(deckSlotIndex);
		GameSparksManager
			.SendRequest("DecksManager", "SetDeckCardIdForSlot", "deckCardId", deckCardId, "deckSlotIndex", deckSlotIndex)
			.Subscribe();
	}

	public string GetDeckCardIdForSlot(int deckSlotIndex)
	{
		return CurrentDeck.EquippedCards[deckSlotIndex];
	}

	public void SetWeaponCardId(string weaponCardId)
	{
		ValidateCard(weaponCardId, CardType.Weapon);
		CurrentDeck.EquippedWeapon = weaponCardId;
		_onWeaponChanged.SafeEvaluate(weaponCardId);
		GameSparksManager
			.SendRequest("DecksManager", "SetWeaponCardId", "weaponCardId", weaponCardId)
			.Subscribe();
	}

	public string GetWeaponCardId()
	{
		return CurrentDeck.EquippedWeapon;
	}

	public bool IsCardOwned(string cardId)
	{
		return Data.OwnedCards.ContainsKey(cardId);
	}

	/// <summary>
	/// Owned card with no further upgrade count (null) or a count of zero or less counts as
	/// complete; unowned cards never do.
	/// </summary>
	public bool IsCardComplete(string cardId)
	{
		//A 'complete' card is either one that is owned and either 
		//at MaxLevel for its rarity or has 0 fragments
		if(Data.OwnedCards.ContainsKey(cardId))
		{
			var level = GetOwnedCardLevel(cardId);
			var requiredCount = CardUtility.CardCountToUpgrade(cardId, level);
			if(!requiredCount.HasValue || requiredCount.Value <= 0)
			{
				return true;
			}
		}

		return false;
	}

	public int GetOwnedCardCount(string cardId)
	{
		if(!IsCardOwned(cardId))
		{
			return 0;
		}
		return Data.OwnedCards[cardId].OwnedCount;
	}

	public int GetOwnedCardLevel(string cardId)
	{
		if(!Data.OwnedCards.ContainsKey(cardId))
		{
			return 0;
		}
		return Data.OwnedCards[cardId].Level;
	}

	public string GetZeroLevelAbilityId(string cardId)
	{
		var card = FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
		int zeroLevelIndex = 0;
		if(zeroLevelIndex >= card.abilityId.Length)
		{
			return card.abilityId[0];
		}
		return card.abilityId[zeroLevelIndex];
	}

	/// <summary>
	/// The card's level picks its ability; a level past the end of the list falls back to the
	/// first, e.g. three abilities at level 3 gives abilityId[0].
	/// </summary>
	public string GetOwnedCardAbilityId(string cardId)
	{
		var card = FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
		int level = GetOwnedCardLevel(cardId);
		if(level >= card.abilityId.Length)
		{
			return card.abilityId[0];
		}
		return card.abilityId[level];
	}

	/// <summary>
	/// Heroes are excluded here and handled by CanUpgradeHero; a null count from CardUtility means
	/// max level.
	/// </summary>
	public bool CanUpgradeCard(string cardId)
	{
		if(CardDataTable.GetValue(cardId).cardType == CardType.Hero)
		{
			return false;
		}
		var currentLevel = GetOwnedCardLevel(cardId);
		var cardsNeeded = CardUtility.CardCountToUpgrade(cardId, currentLevel);
		if(!cardsNeeded.HasValue)
		{	//At max level already
			return false;
		}
		var cardsOwned = GetOwnedCardCount(cardId);
		// Example: 10 copies needed and 8 owned gives false; 10 or more owned gives true.
		if(cardsNeeded.HasValue && cardsOwned < cardsNeeded.Value)
		{	//Not enough to upgrade
			return false;
		}

		return true;
	}

	/// <summary>
	/// Local state and gold change first; the server is told and events raised only when the local
	/// upgrade succeeded.
	/// </summary>
	public void UpgradeCard(string cardId)
	{
		if(!UpgradeCardLocal(cardId))
		{
			return;
		}

		GameSparksManager.SendRequest("DecksManager", "UpgradeCard", "cardId", cardId)
			.Subscribe(response =>
			{
			})
			.AddTo(_disposables);

		_onCardChanged.SafeEvaluate(cardId);
		_onCardUpgraded.SafeEvaluate(cardId);
	}

	public bool CanUpgradeHero(string cardId)
	{
		if(CardDataTable.GetValue(cardId).cardType != CardType.Hero)
		{
			return false;
		}
		var currentLevel = GetOwnedCardLevel(cardId);
		var cardsNeeded = CardUtility.CardCountToUpgrade(cardId, currentLevel);
		if(!cardsNeeded.HasValue)
		{	//At max level already
			return false;
		}
		var cardsOwned = GetOwnedCardCount(cardId);
		if(cardsNeeded.HasValue && cardsOwned < cardsNeeded.Value)
		{	//Not enough to upgrade
			return false;
		}

		return true;
	}

	/// <summary>
	/// Mirrors UpgradeCardLocal for hero cards but shows no popup on missing gold, returning false
	/// so callers can stop.
	/// </summary>
	public bool UpgradeHero(string cardId)
	{	//Hero upgrade handling. No server communication.
		if(!CanUpgradeHero(cardId))
		{
			// Callers are expected to check CanUpgradeHero first; calling without that check
			// throws.
			throw new InvalidOperationException("Cannot upgrade " + cardId);
		}
		var cardData =  FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
		var currentLevel = GetOwnedCardLevel(cardId);

		var rarityLevelData = FortressDataCache.GetTable<RarityDataTable>().GetValue(cardData.cardRarity).levelData.TryGetValue(currentLevel);
		if(rarityLevelData == null)
		{	//Max level
			return false;
		}

		var gold = CardUtility.CostToUpgrade(cardId, currentLevel);
		// Gold is taken before the card count is reduced, so a failed debit leaves the card
		// unchanged.
		if(gold.HasValue && !CurrencyManager.DebitSoftCurrency(gold.Value))
		{	//Not enough gold
			return false;
		}

		//Do the upgrade
		var cardCount = CardUtility.CardCountToUpgrade(cardId, currentLevel);
		var ownedCount = GetOwnedCardCount(cardId);
		// CanUpgradeHero already confirmed a count exists, so Value is present here.
		var newCardCount = ownedCount - cardCount.Value;
		var ownedCardData = Data.OwnedCards.GetValue(cardId);
		ownedCardData.Level = currentLevel + 1;
		ownedCardData.OwnedCount = newCardCount;

		if(rarityLevelData.playerXPReward.HasValue)
		{
			PlayerLevelManager.AwardPlayerXp(rarityLevelData.playerXPReward.Value);
		}

		_onHeroUpgraded.SafeEvaluate(cardId);

		// Raised only when the new level is 4 or more, e.g. upgrading from level 3 to 4.
		if( currentLevel + 1 >= 4 )
		{
			_onHeroUpgradedToFourOrHigher.SafeEvaluate( cardId );
		}

		return true;
	}

	/// <summary>
	/// Performs the upgrade in memory: checks the rarity level data, takes gold, spends copies,
	/// raises the level and grants player XP.
	/// </summary>
	bool UpgradeCardLocal(string cardId)
	{
		if(!CanUpgradeCard(cardId))
		{
			throw new InvalidOperationException("Cannot upgrade " + cardId);
		}
		var cardData =  FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
		var currentLevel = GetOwnedCardLevel(cardId);

		// No entry for the current level in the rarity table is treated as max level and ends
		// without change.
		var rarityLevelData = FortressDataCache.GetTable<RarityDataTable>().GetValue(cardData.cardRarity).levelData.TryGetValue(currentLevel);
		if(rarityLevelData == null)
		{	//Max level
			return false;
		}

		var gold = CardUtility.CostToUpgrade(cardId, currentLevel);
		// On a failed debit the open menus and popups are cleared and a localized not-enough-gold
		// popup is shown instead.
		if(gold.HasValue && !CurrencyManager.DebitSoftCurrency(gold.Value))
		{	//Not enough gold
			MenuStack.Clear();
			PopupStack.Clear();

			OnClearWeaponSelectMenu.SafeEvaluate();
			
			InfoController.InfoParams infoParams = new InfoController.InfoParams();
			infoParams.Title = LocalizationManager.Localize("info_not_enough_gold_title");
			infoParams.Message = LocalizationManager.Localize("info_not_enough_gold_message");
			PopupStack.PushMenu("Popups/InfoPopup", infoParams, true);
			return false;
		}

		//Do the upgrade
		var cardCount = CardUtility.CardCountToUpgrade(cardId, currentLevel);
		var ownedCount = GetOwnedCardCount(cardId);
		// Example: 12 owned, 10 needed at level 2 leaves 2 copies at level 3.
		var newCardCount = ownedCount - cardCount.Value;
		var ownedCardData = Data.OwnedCards.GetValue(cardId);
		ownedCardData.Level = currentLevel + 1;
		ownedCardData.OwnedCount = newCardCount;

		if(rarityLevelData.playerXPReward.HasValue)
		{
			PlayerLevelManager.AwardPlayerXp(rarityLevelData.playerXPReward.Value);
		}
		return true;
	}

	void AwardOpenChest(OpenChest openChest, CreditReason creditReason)
	{
		CurrencyManager.CreditSoftCurrency(openChest.softCurrency, creditReason);
		CurrencyManager.CreditHardCurrency(openChest.hardCurrency, creditReason);
		AwardCards(openChest.cards);
	}

	/// <summary>
	/// Hero XP is stored as copies of the selected hero's card, then spent on as many upgrades as
	/// it covers.
	/// </summary>
	public void AwardHeroXp(int amount)
	{
		string hero = GetSelectedHero();
		AwardCards(new Dictionary<string, int>
			{
				{ hero, amount }
			});
		while(CanUpgradeHero(hero))
		{
			// Stops when an upgrade returns false, for example on missing gold, since
			// CanUpgradeHero does not check gold and would keep the loop going.
			if(!UpgradeHero(hero))
			{
				break;
			}
		}
	}

	public void Dispose()
	{
		_disposables.Dispose();
	}

	[Inject]
	void OnInject(ISaveDataManager SaveDataManager)
	{
		// The state is read only after save data is ready, using the data class name as the JSON
		// key.
		SaveDataManager.WhenReady()
			.Subscribe(() =>
			{
				var json = SaveDataManager.GetJSON(typeof(DecksManagerData).Name);
				_decksManagerData = JsonConvert.DeserializeObject<DecksManagerData>(json);
				// Marks ready before the hero event so its handlers can already read the loaded
				// data.
				OnReady();
				// Announces the loaded hero to observers subscribed before loading.
				_onHeroChanged.SafeEvaluate(GetSelectedHero());
			})
			.AddTo(_disposables);
	}

	void OnReady()
	{
		// The flag is set before firing, so a WhenReady call made from a handler completes at
		// once.
		_isReady = true;
		_onReady.SafeEvaluate();
		_onReady = null;
	}

	HeroDataTable HeroDataTable
	{
		get { return FortressDataCache.GetTable<HeroDataTable>(); }
	}

	CardDataTable CardDataTable
	{
		get { return FortressDataCache.GetTable<CardDataTable>(); }
	}

	void ValidateHero(string heroId)
	{
		if(!HeroDataTable.ContainsKey(heroId))
		{
			// The first argument is passed as the message and the second as the parameter name.
			throw new ArgumentException("heroId", heroId + " is not a valid heroId");
		}
	}

	void ValidateCard(string cardId, CardType cardType)
	{
		// Unknown ids and ids of the wrong card type both throw ArgumentException.
		var cardData = CardDataTable.TryGetValue(cardId);
		if(cardData == null)
		{
			throw new ArgumentException("cardId", cardId + " is not a valid cardId");
		}
		if(cardData.cardType != cardType)
		{
			throw new ArgumentException("cardId", cardId + " is of type: " + cardData.cardType + " required a card of type: " + cardType);
		}
	}

	DecksManagerData Data
	{
		get { return _decksManagerData; }
	}

	/// <summary>
	/// Resolved on every access from the selected hero, so the reference changes as soon as
	/// SetSelectedHero assigns a new id.
	/// </summary>
	DeckData CurrentDeck
	{
		get
		{
			return Data.Decks.GetValue(Data.SelectedHeroId);
		}
	}
}
/*!
 *  @}
 */
