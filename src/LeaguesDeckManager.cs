/*
 * Serves the deck interface for league play, building every deck from the heroes and cards the
 * current league offers. After injection it waits for the data cache and league manager, then
 * fetches deck data each time the current league emits. Each fetch rebuilds the card table, hero
 * table, per-hero decks and default weapons, and selects the first hero. The setters change the
 * local deck first, raise the matching events, and then send a request to the server. Upgrades,
 * awards and chests do nothing here, and count and upgrade queries return zero or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class LeaguesDeckManager : IDecksManager
{
	[Inject]
	private IFortressDataCache DataCache;

    [Inject]
	private IGameSparksManager GameSparksManager;

	private ILeagueManager LeagueManager;

	/// <summary>
	/// Set by the first deck data update and never cleared, so later league changes do not fire
	/// _onReady again.
	/// </summary>
	private bool _isReady;
	/// <summary>
	/// Holds the subscriptions made by injection, initialization, deck fetches and hero selection.
	/// </summary>
	private readonly CompositeDisposable _disposable = new CompositeDisposable();
	/// <summary>
	/// Holds only the current league's cards, heroes and hero attacks, filled from the cached
	/// global card table; ownership and validation checks read it.
	/// </summary>
	private readonly CardDataTable _cardsDataTable = new CardDataTable();
	/// <summary>
	/// Holds only the current league's heroes; ValidateHero checks membership here.
	/// </summary>
	private readonly HeroDataTable _heroDataTable = new HeroDataTable();

	/// <summary>
	/// Holds the decks keyed by hero id, the owned-card levels and the selected hero id.
	/// </summary>
	private readonly DecksManager.DecksManagerData _deckManagerData = new DecksManager.DecksManagerData();
    /// <summary>
    /// Maps each hero id to its first attack card id, the weapon restored after a hero switch.
    /// </summary>
    private readonly Dictionary<string, string> _defaultHeroWeaponDict = new Dictionary<string, string>();

	/// <summary>
	/// Returns a completed unit at once when ready; otherwise the merged stream may emit several
	/// units and completes only after both dependencies complete and _onReady has fired once.
	/// </summary>
	public IObservable<Unit> WhenReady()
	{
		if (_isReady)
		{
			return Observable.ReturnUnit();
		}
		return Observable.Merge(new IObservable<Unit>[]
		{
			DataCache.WhenReady(),
			LeagueManager.WhenReady(),
			Observable.Take(Observable.FromEvent(e => _onReady += e, e => _onReady -= e), 1)
		});
	}

	public IObservable<string> ObserveCardUnlocked()
	{
		return Observable.Empty<string>();
    }

	/// <summary>
	/// Emits the new hero id from SetSelectedHero; deck data refreshes change the selected hero
	/// without emitting here.
	/// </summary>
	public IObservable<string> ObserveHeroChanged()
	{
		return Observable.FromEvent<string>(e => _onHeroChanged += e, e => _onHeroChanged -= e);
	}

    public IObservable<string> ObserveHeroUpgraded()
	{
        return Observable.Empty<string>();
    }

    public IObservable<string> ObserveHeroUpgradedToFourOrHigher()
	{
        return Observable.Empty<string>();
	}

	public IObservable<string> ObserveWeaponChanged()
	{
		return Observable.FromEvent<string>(e => _onWeaponChanged += e, e => _onWeaponChanged -= e);
	}

	/// <summary>
	/// Filters the any-card-changed stream down to the given id and drops the id from each value.
	/// </summary>
	public IObservable<Unit> ObserveCardChanged(string cardId)
	{
		return ObserveAnyCardChanged().Where(cardChangedId => cardChangedId == cardId).AsUnitObservable();
	}

	public IObservable<string> ObserveAnyCardChanged()
	{
		return Observable.FromEvent<string>(e => _onCardChanged += e, e => _onCardChanged -= e);
	}

    public IObservable<string> ObserveAnyCardUpgraded()
	{
        return Observable.Empty<string>();
    }

	/// <summary>
	/// Maps each equip event for the slot to the card id sitting in that slot of the selected
	/// hero's deck when the event fires.
	/// </summary>
	public IObservable<string> ObserveCardEquipped(int index)
	{
		return ObserveAnyCardEquipped().Where(i => index == i).Select(GetDeckCardIdForSlot);
	}

	public IObservable<int> ObserveAnyCardEquipped()
	{
		return Observable.FromEvent<int>(e => _onCardEquipped += e, e => _onCardEquipped -= e);
	}

	/// <summary>
	/// Unlike ObserveAnyCardEquipped, this fires only from SetDeckCardIdForSlot, not during the
	/// per-slot refresh after a hero switch.
	/// </summary>
	public IObservable<int> ObserveDeckCardEquipped()
	{
		return Observable.FromEvent<int>(e => _onDeckCardEquipped += e, e => _onDeckCardEquipped -= e);
	}

	/// <summary>
	/// Throws for a hero missing from the league's hero table, and does nothing at all when the
	/// hero is already selected.
	/// </summary>
	public void SetSelectedHero(string heroId, bool isTutorial = false)
	{
		if (!ValidateHero(heroId))
		{
			throw new ArgumentException("Invalid hero for this league");
		}

		if (_deckManagerData.SelectedHeroId == heroId)
		{
			return;
		}

		// The id is written before the events so that listeners reading CurrentDeck see the new
		// hero's deck.
		_deckManagerData.SelectedHeroId = heroId;
		_onHeroChanged.SafeEvaluate(heroId);

		// Emits the weapon currently stored in the new hero's deck; the default weapon is applied
		// only after the server request completes.
		_onWeaponChanged.SafeEvaluate(GetWeaponCardId());

		// Raises an equip event for each of the eight slots so slot observers re-read the new
		// deck.
		for (int i = 0; i < DeckCardCount; i++)
		{
			_onCardEquipped.SafeEvaluate(i);
		}
        // When the request completes, SetDefaultWeaponForHero resets the weapon to the hero's
        // first attack, which raises a second weapon event and sends another request.
        GameSparksManager.SendRequest("LeaguesDecksManager",
                                      "SetSelectedHero",
                                      "heroId", heroId)
                              .DoOnCompleted(() => SetDefaultWeaponForHero(heroId))
                              .Subscribe()
								.AddTo(_disposable);
            
	}

	public string GetSelectedHero()
	{
		return _deckManagerData.SelectedHeroId;
	}

	/// <summary>
	/// Fixed at eight; UpdateOwnedDecks copies this many entries from AvailableCardsData, so the
	/// league must offer at least eight cards.
	/// </summary>
	public int DeckCardCount
	{
		get
		{
			return 8;
		}
	}

	public IEnumerable<string> EquippedCards
	{
		get
		{
			return CurrentDeck.EquippedCards;
		}
	}

	/// <summary>
	/// Accepts only cards typed as deck cards in the league table, and rejects a card already in
	/// any slot, including the target slot.
	/// </summary>
	public void SetDeckCardIdForSlot(string deckCardId, int deckSlotIndex)
	{
		if (!ValidateCard(deckCardId, CardType.Deck))
		{
			throw new ArgumentException("Invalid card " + deckCardId);
		}

		for (int i = 0; i < DeckCardCount; i++)
		{
			if (CurrentDeck.EquippedCards[i] == deckCardId)
			{
				throw new ArgumentNullException("deckCardId", "Can not equip a card that is already equipped");
			}
		}

		// An index outside 0 to 7 throws IndexOutOfRangeException here, after the checks pass and
		// before any event fires.
		CurrentDeck.EquippedCards[deckSlotIndex] = deckCardId;

		// Both equip events fire before the request is sent; this request's subscription is not
		// added to _disposable.
		_onCardEquipped.SafeEvaluate(deckSlotIndex);
		_onDeckCardEquipped.SafeEvaluate(deckSlotIndex);
		GameSparksManager.SendRequest("LeaguesDecksManager",
                                      "SetDeckCardIdForSlot",
                                      "deckCardId", deckCardId,
                                      "deckSlotIndex", deckSlotIndex)
									  .Subscribe();
	}

	public string GetDeckCardIdForSlot(int deckSlotIndex)
	{
		return CurrentDeck.EquippedCards[deckSlotIndex];
	}

	public bool IsDeckCardEquipped(string deckCardId)
	{
		return EquippedCards.Contains(deckCardId);
	}

	/// <summary>
	/// Rejects ids whose league table entry is not a weapon, then stores the weapon in the selected
	/// hero's deck, emits it and sends it to the server.
	/// </summary>
	public void SetWeaponCardId(string weaponCardId)
	{
		if (!ValidateCard(weaponCardId, CardType.Weapon))
		{
			throw new ArgumentException("Wrong weapon");
		}

		CurrentDeck.EquippedWeapon = weaponCardId;
		_onWeaponChanged.SafeEvaluate(weaponCardId);
		GameSparksManager.SendRequest("LeaguesDecksManager",
                                      "SetWeaponCardId",
                                      "weaponCardId", weaponCardId)
                              .Subscribe();
	}

	public string GetWeaponCardId()
	{
		return CurrentDeck.EquippedWeapon;
	}

	/// <summary>
	/// True for any id in the league card table, which holds offered cards, heroes and their
	/// attacks.
	/// </summary>
	public bool IsCardOwned(string cardId)
	{
		return _cardsDataTable.ContainsKey(cardId);
	}

	/// <summary>
	/// League cards have no completion or count, so these return false and zero.
	/// </summary>
	public bool IsCardComplete(string cardId)
	{
		return false;
	}
    
	public int GetOwnedCardCount(string cardId)
	{
		return 0;
	}

	/// <summary>
	/// Offered cards and heroes keep the level from the deck data, attacks not offered as cards get
	/// 1, and unknown ids give 0.
	/// </summary>
	public int GetOwnedCardLevel(string cardId)
	{
		return _deckManagerData.OwnedCards.ContainsKey(cardId) ? _deckManagerData.OwnedCards[cardId].Level : 0;
	}

	/// <summary>
	/// Always returns the first ability id of the card's entry.
	/// </summary>
	public string GetZeroLevelAbilityId(string cardId)
	{
		var ids = _cardsDataTable.GetValue(cardId).abilityId;
        var index = 0;

        return (index >= ids.Length ? ids[0] : ids[index]);
    }

	/// <summary>
	/// Uses the owned level as the index into the ability ids, falling back to the first when the
	/// level runs past the end; with three ids, level 2 gives ids[2], while level 3 gives ids[0].
	/// </summary>
	public string GetOwnedCardAbilityId(string cardId)
	{
		var ids = _cardsDataTable.GetValue(cardId).abilityId;
        var level = GetOwnedCardLevel(cardId);
        var index = level;

        return (index >= ids.Length ? ids[0] : ids[index]);
    }

	/// <summary>
	/// League cards and heroes cannot be upgraded, so both checks are false.
	/// </summary>
	public bool CanUpgradeCard(string cardId)
	{
        return false;
    }

	public bool CanUpgradeHero(string cardId)
	{
        return false;
	}

	/// <summary>
	/// Zenject calls this after field injection, so DataCache is set when read here; Initialize
	/// runs once both ready streams complete.
	/// </summary>
	[Inject]
	private void OnInject(ILeagueManager leagueManager)
	{
		LeagueManager = leagueManager;

		Observable.Merge(new IObservable<Unit>[]
		{
			DataCache.WhenReady(),
			LeagueManager.WhenReady()
		}).DoOnCompleted(Initialize).Subscribe().AddTo(_disposable);
	}

	/// <summary>
	/// Creates the deck and owned-card dictionaries before any deck data is fetched, then refetches
	/// on each emission of the current league and once more if a league is already set.
	/// </summary>
	private void Initialize()
	{
		_deckManagerData.Decks = new Dictionary<string, DecksManager.DeckData>();
		_deckManagerData.OwnedCards = new Dictionary<string, DecksManager.OwnedCardData>();

		LeagueManager.CurrentLeague.Subscribe(_ => UpdateDeckData()).AddTo(_disposable);

		if (LeagueManager.CurrentLeague.HasValue)
			UpdateDeckData();
	}

	private void UpdateDeckData()
	{
		// Each fetch adds a subscription to _disposable, and every result is handed to
		// OnDeckDataUpdate.
		LeagueManager.GetDeckData().Subscribe(OnDeckDataUpdate).AddTo(_disposable);
	}

	/// <summary>
	/// Cards are rebuilt first because that step refills the default weapon map cleared above;
	/// decks are rebuilt before the hero is selected, and _onReady fires only after the first
	/// complete update.
	/// </summary>
	private void OnDeckDataUpdate(LeagueDeckData decData)
	{
        _defaultHeroWeaponDict.Clear();
        UpdateOwnedCards(decData);
        UpdateOwnedHeroes(decData);
		UpdateOwnedDecks(decData);
		UpdateSelectedHero(decData);
		if (_isReady)
		{
			return;
		}
		_isReady = true;

		_onReady.SafeEvaluate();
	}

	private void UpdateSelectedHero(LeagueDeckData decData)
	{
        // Resets the selection to the first offered hero on every update without raising
        // _onHeroChanged; an empty hero list throws here.
        _deckManagerData.SelectedHeroId = decData.AvailableHeroes[0].HeroId;
	}

	/// <summary>
	/// Gives every hero a deck holding the same first eight offered cards in order, with the hero's
	/// first attack as weapon; a repeated hero id makes Add throw.
	/// </summary>
	private void UpdateOwnedDecks(LeagueDeckData decData)
	{
		_deckManagerData.Decks.Clear();

        foreach (var hero in decData.AvailableHeroes)
        {
            var deck = new DecksManager.DeckData();
            if (hero.Attacks != null && hero.Attacks.Count > 0)
            {
                deck.EquippedWeapon = hero.Attacks[0].CardId;
            }

            deck.EquippedCards = new string[DeckCardCount];
            for (int i = 0; i < DeckCardCount; i++)
            {
                deck.EquippedCards[i] = decData.AvailableCardsData[i].CardId;
            }

            deck.EquippedWeapon = hero.Attacks[0].CardId;
            _deckManagerData.Decks.Add(hero.HeroId, deck);
        }
    }

	/// <summary>
	/// Copies the cached global entry for each offered hero, so ValidateHero accepts only this
	/// league's heroes.
	/// </summary>
	private void UpdateOwnedHeroes(LeagueDeckData decData)
	{
        _heroDataTable.Clear();

        var heroTable = DataCache.GetTable<HeroDataTable>();

        foreach (var hero in decData.AvailableHeroes)
        {
            _heroDataTable.Add(hero.HeroId, heroTable[hero.HeroId]);
        }
    }

	/// <summary>
	/// Offered cards keep their given level, heroes are stored as cards at their hero level, and
	/// attacks not yet present are added at level 1.
	/// </summary>
	private void UpdateOwnedCards(LeagueDeckData decData)
	{
        var cardsTable = DataCache.GetTable<CardDataTable>();

        _deckManagerData.OwnedCards.Clear();
        _cardsDataTable.Clear();

        foreach (var card in decData.AvailableCardsData)
        {
            // Add card data to the cards data table
            _cardsDataTable.Add(card.CardId, cardsTable[card.CardId]);
            _deckManagerData.OwnedCards.Add(card.CardId, new DecksManager.OwnedCardData()
            {
                Level = card.Level,
                OwnedCount = 1
            });
        }

        foreach (var hero in decData.AvailableHeroes)
        {
            // Add Hero data to the cards data table
            _cardsDataTable.Add(hero.HeroId, cardsTable[hero.HeroId]);
            _deckManagerData.OwnedCards.Add(hero.HeroId, new DecksManager.OwnedCardData()
            {
                Level = hero.HeroLvl,
                OwnedCount = 1
            });

            // Add attacks to card data table
            foreach (var attack in hero.Attacks)
            {
                // An attack shared by several heroes or already offered as a card is skipped,
                // keeping the level recorded first; a repeated card or hero id makes Add throw.
                if (_cardsDataTable.ContainsKey(attack.CardId))
                    continue;

                _cardsDataTable.Add(attack.CardId, cardsTable[attack.CardId]);

                _deckManagerData.OwnedCards.Add(attack.CardId, new DecksManager.OwnedCardData()
                {
                    Level = 1,
                    OwnedCount = 1
                });
            }

            // The first attack becomes the hero's default weapon, the one SetDefaultWeaponForHero
            // restores.
            _defaultHeroWeaponDict.Add(hero.HeroId, hero.Attacks[0].CardId);
        }
    }

	private bool ValidateHero(string heroId)
	{
		return _heroDataTable.ContainsKey(heroId);
	}

	private bool ValidateCard(string cardId, CardType cardType)
	{
		var validatedCard = _cardsDataTable.GetValue(cardId);

		// A card fails when the lookup yields null or its type differs, such as a weapon id passed
		// to SetDeckCardIdForSlot.
		return validatedCard != null && validatedCard.cardType == cardType;
	}

	/// <summary>
	/// Uses the first attack recorded for the hero at the last deck data update.
	/// </summary>
	private void SetDefaultWeaponForHero(string heroId)
	{
        SetWeaponCardId(_defaultHeroWeaponDict[heroId]);
	}

	/// <summary>
	/// Backing events for the observe methods; each FromEvent subscription adds its handler here
	/// and removes it on disposal.
	/// </summary>
	private event Action<string> _onHeroChanged;
	private event Action<string> _onWeaponChanged;
	private event Action<int> _onCardEquipped;
	private event Action<int> _onDeckCardEquipped;
	private event Action<string> _onCardChanged;
	private event Action _onReady;

	/// <summary>
	/// Deck of the selected hero; every slot and weapon getter and setter goes through it.
	/// </summary>
	private DecksManager.DeckData CurrentDeck
	{
		get
		{
			return _deckManagerData.Decks.GetValue(_deckManagerData.SelectedHeroId);
		}
	}

    /// <summary>
    /// Upgrades, chests and awards have no effect in league play; OpenChest returns null rather
    /// than an observable.
    /// </summary>
    public void UpgradeCard(string cardId)
    {
    }

    public bool UpgradeHero(string cardId)
	{
        return false;
    }

	public IObservable<OpenChest> OpenChest(string chestId, CreditReason creditReason, IObservable<OpenChest> openChestObservable, string forcedLevelText = "")
	{
		return null;
	}

	public void AwardCards(Dictionary<string, int> cards)
	{
	}

	public void AwardHeroXp(int amount)
	{
    }
}
