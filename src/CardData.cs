using System;
using System.Collections.Generic;

/// <summary>
/// Card definition; abilityId holds the card's ability for each card level.
/// </summary>
public class CardData
{
	public CardType cardType;
	public RarityType cardRarity;
	public string[] abilityId;
	public string faction;
	public string locTitle;
	public string flavorText;
	public string cardDisplayTypeLocKey;
	public string cardIconPath;
	public string cardIconPathChestOnly;
	public string[] displayStatValueId;
	public List<string> usableByHeroes;
	public DateTime comingDateTime;
	public string resultScreenPrefab;
}
