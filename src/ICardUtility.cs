/*
 * Declares card lookups by card id. These cover visibility, type, icon, level, loyalty, names and
 * count text, and upgrade counts and costs. It also declares currency strings, sorting of chest
 * cards, a level-up animation, and loyalty updates to a deck.
 */
using System.Collections.Generic;
using System;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using TMPro;

public interface ICardUtility {
bool IsCardHidden(string cardId);
CardType GetType(string cardId);
string GetIconPath(string cardId);
int GetLevel(string cardId);
int GetLoyaltyLevel(string cardId);
string GetLevelString(string cardId);
string GetLevelStringWithoutLoyalty(string cardId);
string GetLoyaltyBonusString(string cardId);
/// <summary>
/// The upgrade queries return int?, so callers have to handle null.
/// </summary>
int? CardCountToUpgrade(string cardId, int level);
string CardCountToUpgradeText(string cardId, int level);
int? CostToUpgrade(string cardId, int level);
string GetCountText(string cardId);
string FormatCountText(int current, int max);
string FormatCountText(int current, string max);
string GetRewardText(int reward);

string GetCardName(string cardId);
float GetCountRatio(string cardId);
bool HasLoyaltyBonus(string cardId);
string GetGoldCostString(int cost);
string GetGemCostString(int cost);
List<KeyValuePair<string, int>> GetSortedCards (OpenChest openChest);
/// <summary>
/// Returns a stream for an animation running from initialLevel and initialFraction to finalLevel
/// and finalFraction, taking secondsPerBarFill for each full bar, which is 1 by default.
/// </summary>
IObservable<Unit> LevelUp(Image sliderImage, TextMeshProUGUI levelText, string levelLocKey, TextMeshProUGUI countText, string finalCount, int initialLevel, float initialFraction, int finalLevel, float finalFraction, float secondsPerBarFill = 1f);
void UpdateBattleDeckWithLoyalty(BattleDeck battleDeck);
}
