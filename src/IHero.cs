/*
 * Declares what a hero offers to card and input code. That covers card lookup and use, energy,
 * ability cooldowns, deck flags, input freezing and respawn time. It also gives access to the
 * hero's energy tracker, mover and ability controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using System;

public interface IHero : ITransform {
	bool AbilityIsBlockingCardUse { get; }
	
	string EmoteAbilityAtIndex(int index);
	bool IsLocalHero { get; }
	string CardIdForIndex(CardType type, int index);
	IStatusConditionContainer StatusConditionContainer { get; }
	/// <summary>
	/// Null is a possible result here, distinct from a zero wait.
	/// </summary>
	float? TimeUntilRespawn();
	int EnergyAvailable { get; }
	int EnergyMax { get; }
	CanUseCondition CanUseCard(string cardId);
    /// <summary>
    /// The screen position and the AI flag are optional, and ScreenToWorldPosition takes the same
    /// nullable screen point.
    /// </summary>
    void UseCard(string cardId, Vector3? screenPosition = null, bool isAI = false);
	IObservable<string> OnUseAbility();
	float GetAbilityCooldown(string abilityId);
	float GetAbilityCooldownNormalized(string abilityId);
	float MaxRange { get; }
    float AttackRange { get; }
    bool ShuffleDeck { get; set; }
	bool AllowUseDeck { get; set; }
	IEnumerable<string> EquippedCards { get; }
    void SetAvailableEnergy(int energy);
	void SetAvailableCards(Team team, int card0, int card1, int card2, int card3, int card4);
    bool InputFreeze { get; set; }
	IEnergyTracker GetEnergyTracker();
	IMover GetMover();
	IAbilityController GetAbilityController();
    Vector3? ScreenToWorldPosition(Vector3? screenPosition);
    void UpdateDeckForSpectator();
}
