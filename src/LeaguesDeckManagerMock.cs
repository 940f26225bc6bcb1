/*
 * Stands in for the deck manager with fixed answers and no state. Every observable emits one empty
 * string, zero or unit and then completes, so code waiting on WhenReady continues at once. Setters
 * and actions do nothing, and getters return empty strings, false or zero.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class LeaguesDeckManagerMock : IDecksManager
{
	public LeaguesDeckManagerMock()
	{
	}

	/// <summary>
	/// Emits one unit and completes, so code waiting on readiness runs immediately.
	/// </summary>
	public IObservable<Unit> WhenReady()
	{
		return Observable.ReturnUnit();
	}

	/// <summary>
	/// Emits one empty string and completes, where LeaguesDeckManager completes without a value.
	/// </summary>
	public IObservable<string> ObserveCardUnlocked()
	{
		return Observable.Just(string.Empty);
	}

	/// <summary>
	/// Emits one empty string as the hero id, then completes.
	/// </summary>
	public IObservable<string> ObserveHeroChanged()
	{
		return Observable.Just(string.Empty);
	}

	public IObservable<string> ObserveHeroUpgraded()
	{
		return Observable.Just(string.Empty);
	}

	public IObservable<string> ObserveHeroUpgradedToFourOrHigher()
	{
		return Observable.Just(string.Empty);
	}

	public IObservable<string> ObserveWeaponChanged()
	{
		return Observable.Just(string.Empty);
	}

	/// <summary>
	/// Emits one unit whatever card id is given.
	/// </summary>
	public IObservable<Unit> ObserveCardChanged(string cardId)
	{
		return Observable.ReturnUnit();
	}

	public IObservable<string> ObserveAnyCardChanged()
	{
		return Observable.Just(string.Empty);
	}

	public IObservable<string> ObserveAnyCardUpgraded()
	{
		return Observable.Just(string.Empty);
	}

	/// <summary>
	/// Every slot index reports an empty card id, once.
	/// </summary>
	public IObservable<string> ObserveCardEquipped(int index)
	{
		return Observable.Just(string.Empty);
	}

	/// <summary>
	/// Reports slot 0 once on both equip streams.
	/// </summary>
	public IObservable<int> ObserveAnyCardEquipped()
	{
		return Observable.Just(0);
	}

	public IObservable<int> ObserveDeckCardEquipped()
	{
		return Observable.Just(0);
	}

	public void SetSelectedHero(string heroId, bool isTutorial = false)
	{
	}

	/// <summary>
	/// Reports an empty hero id, since no hero is ever stored.
	/// </summary>
	public string GetSelectedHero()
	{
		return string.Empty;
	}

	/// <summary>
	/// Never assigned, so DeckCardCount stays 0 and EquippedCards stays null.
	/// </summary>
	public int DeckCardCount { get; private set; }
	public IEnumerable<string> EquippedCards { get; private set; }

	public void SetDeckCardIdForSlot(string deckCardId, int deckSlotIndex)
	{
	}

	public string GetDeckCardIdForSlot(int deckSlotIndex)
	{
		return string.Empty;
	}

	public bool IsDeckCardEquipped(string deckCardId)
	{
		return false;
	}

	public void SetWeaponCardId(string weaponCardId)
	{
	}

	public string GetWeaponCardId()
	{
		return string.Empty;
	}

	/// <summary>
	/// No card is owned, and every card is at level 0 with an empty ability id.
	/// </summary>
	public bool IsCardOwned(string cardId)
	{
		return false;
	}

	public bool IsCardComplete(string cardId)
	{
		return false;
	}

	public int GetOwnedCardCount(string cardId)
	{
		return 0;
	}

	public int GetOwnedCardLevel(string cardId)
	{
		return 0;
	}

	public string GetZeroLevelAbilityId(string cardId)
	{
		return string.Empty;
	}

	public string GetOwnedCardAbilityId(string cardId)
	{
		return string.Empty;
	}

	public bool CanUpgradeCard(string cardId)
	{
		return false;
	}

	public void UpgradeCard(string cardId)
	{
	}

	public bool CanUpgradeHero(string cardId)
	{
		return false;
	}

	public bool UpgradeHero(string cardId)
	{
		return false;
	}

	/// <summary>
	/// Returns null, not an observable.
	/// </summary>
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
