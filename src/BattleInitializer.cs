using System;
using GameSparks.Api.Requests;
using UnityEngine;

/// <summary>
/// Serialized snapshot of one loadout sent into a battle; each BattleCard pairs a card id with its
/// level.
/// </summary>
[System.Serializable]
public class BattleDeck
{
    public int PlayerLevel = 0;
    public int PlayerMedals = 0;

    public BattleCard SelectedHeroId = null;                // Card for the selected solider
    public BattleCard[] EquippedCards;     // Cards used in the battle
    public BattleCard EquippedWeapon = null;        // Weapon used in the battle
    public string DeckName;
}

[System.Serializable]
public class BattleCard
{
    public string cardId;    
    public int level;
}
