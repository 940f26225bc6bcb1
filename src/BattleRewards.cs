/*
 * Serializable data holder for reward counts, a locked chest and quest completion results.
 */
using UnityEngine;

[System.Serializable]
public class BattleRewards
{

public int heroXp;
public int medals;
public int chestTokens;
public int softCurrency;
public int hardCurrency;
public LockedChest lockedChest;
public QuestCompletionResults questRewards;
}
