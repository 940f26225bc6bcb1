using System.Collections.Generic;

/// <summary>
/// Server reply to opening a chest: the currency and the cards (count by card id) it gave.
/// </summary>
public class OpenChest
{
	public int hardCurrency;
	public int softCurrency;
	public Dictionary<string, int> cards;
}
