/*
 * Covers the player's card collection, selected hero, weapon card and equipped deck slots, with
 * ownership, count, level and ability queries by card id. Changes are published as UniRx streams;
 * most carry the affected id as a string, while the equip streams by slot carry an int. Upgrades
 * come as a check paired with an action for both cards and heroes. OpenChest takes a chest id, a
 * CreditReason and a source observable of OpenChest, and returns an observable of the same type.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Zenject;

public interface IDecksManager
{
	IObservable<UniRx.Unit> WhenReady();

	IObservable<string> ObserveCardUnlocked();

	IObservable<string> ObserveHeroChanged();
	IObservable<string> ObserveHeroUpgraded();
	IObservable<string> ObserveHeroUpgradedToFourOrHigher();
	IObservable<string> ObserveWeaponChanged();
	IObservable<UniRx.Unit> ObserveCardChanged(string cardId);
	IObservable<string> ObserveAnyCardChanged();
	IObservable<string> ObserveAnyCardUpgraded();
	/// <summary>
	/// Takes a slot index and streams card ids for that slot only.
	/// </summary>
	IObservable<string> ObserveCardEquipped(int index);
	IObservable<int> ObserveAnyCardEquipped();
	IObservable<int> ObserveDeckCardEquipped();

	/// <summary>
	/// isTutorial defaults to false, so an ordinary selection passes only the hero id.
	/// </summary>
	void SetSelectedHero(string heroId, bool isTutorial = false);
	string GetSelectedHero();

	int DeckCardCount {get;}
	IEnumerable<string> EquippedCards {get;}
	void SetDeckCardIdForSlot(string deckCardId, int deckSlotIndex);
	string GetDeckCardIdForSlot(int deckSlotIndex);
	bool IsDeckCardEquipped(string deckCardId);

	void SetWeaponCardId(string weaponCardId);
	string GetWeaponCardId();

	bool IsCardOwned(string cardId);
	bool IsCardComplete(string cardId);
	int GetOwnedCardCount(string cardId);
	int GetOwnedCardLevel(string cardId);
	string GetZeroLevelAbilityId(string cardId);
	string GetOwnedCardAbilityId(string cardId);
	
	bool CanUpgradeCard(string cardId);
	void UpgradeCard(string cardId);

	bool CanUpgradeHero(string cardId);
	/// <summary>
	/// Unlike UpgradeCard, returns a bool reporting the outcome.
	/// </summary>
	bool UpgradeHero(string cardId);

	/// <summary>
	/// levelText defaults to an empty string.
	/// </summary>
	IObservable<OpenChest> OpenChest(string chestId, CreditReason creditReason, IObservable<OpenChest> openChestObservable, string levelText = "");
	void AwardCards(Dictionary<string, int> cards);
	void AwardHeroXp(int amount);
}
