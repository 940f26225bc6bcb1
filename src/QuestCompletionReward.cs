/*
 * Data shapes for quest completion. A reward holds a card map, both currencies, an optional chest
 * and player XP, and the results object maps keys to rewards alongside looping ids and timestamps.
 */
using System.Collections.Generic;


public class QuestCompletionReward
{
	public Dictionary<string, int> cards;
	public int hardCurrency;
	public int softCurrency;
	public OpenChest chest;
    public int playerXP;
}

public class QuestCompletionResults
{
	public Dictionary<string, QuestCompletionReward> rewards;
	public string[] loopingIds;
	public long lastReceivedQuestTime;
    public long cancelQuestTime;
    public long lastUpdateTime;
}
