/*
 * Answers card questions for the UI by reading card, rarity and hero data from FortressDataCache
 * tables, and the player's owned levels, counts and selected hero from a decks manager created
 * fresh on each call. Levels are zero-indexed internally and shown plus one, and -1 means the card
 * is not owned. A loyalty bonus raises a deck card by one level when it shares the selected hero's
 * faction and the rarity table has data for that higher level. GetLoyaltyLevel, GetLevelString and
 * UpdateBattleDeckWithLoyalty all apply this rule. LevelUp builds a sequenced observable that
 * animates a progress bar through level-ups and then writes the final count.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
public class CardUtility:ICardUtility{
const string kAudioBlock_QuestTally="Audio/AudioBlocks/ui/ui_questTally";
const string kAudioBlock_QuestTallyDone="Audio/AudioBlocks/ui/ui_cardRevealCommon";
[Inject]DecksManagersFactory DecksManagersFactory;
[Inject]IFortressDataCache FortressDataCache;
[Inject]ILocalizationManager LocalizationManager;
[Inject]IAudioManager AudioManager;
public bool IsCardHidden(string cardId){
var data=FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
return data.faction.Length>10; // HACK! Hidden cards get a long faction id
}
public CardType GetType(string cardId){
var data=FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
if(data.faction.Length>10){// HACK! Hidden cards are deck cards
return CardType.Deck;
}
return data.cardType;
}
public string GetIconPath(string cardId){
var data=FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
if(data.faction.Length>10){//HACK! Hidden cards have no bg image
return string.Empty;
}
return data.cardIconPath;
}
public int GetLevel(string cardId){
var decksManager=DecksManagersFactory.Create();
if(decksManager.IsCardOwned(cardId)){
return decksManager.GetOwnedCardLevel(cardId);
}
return -1;
}
/// <summary>
/// An owned card at level 2 with a loyalty bonus returns 3 if its rarity has data for level 3. At
/// the top of the rarity table there is no next entry, so the base level stays, and unowned cards
/// keep -1.
/// </summary>
public int GetLoyaltyLevel(string cardId){
var level=GetLevel(cardId);
if(level<0||!HasLoyaltyBonus(cardId)){
return level;
}
var rarityLevelData=GetRarityLevelData(cardId,level+1);
if(rarityLevelData==null){
return level;
}
return level+1;
}
/// <summary>
/// Green marks a loyalty-raised level and yellow a card already at max level; a level 2 card
/// boosted to 3 shows a green "4". The loyalty check runs first, so a boosted card never shows
/// yellow.
/// </summary>
public string GetLevelString(string cardId){
var level=GetLevel(cardId);
if(level<0){
return string.Empty;
}
var loyaltyLevel=GetLoyaltyLevel(cardId);
var levelString=(level+1).ToString();
if(loyaltyLevel!=level){
return string.Format("<color=green>{0}</color>",loyaltyLevel+1);
}
if(AtMaxLevel(cardId)){
return string.Format("<color=yellow>{0}</color>",levelString);
}
return levelString;
}
public string GetLevelStringWithoutLoyalty(string cardId){
var level=GetLevel(cardId);
if(level<0){
return string.Empty;
}
string levelString=(level+1).ToString();
return levelString;
}
public string GetLoyaltyBonusString(string cardId){
if(HasLoyaltyBonus(cardId)){
return "+1";
}
return string.Empty;
}
public int? CardCountToUpgrade(string cardId,int level){
var rarityLevelData=GetRarityLevelData(cardId,level);
if(rarityLevelData==null){
return null;
}
return rarityLevelData.cardCount;
}
/// <summary>
/// Falls back to "1" when the rarity has no entry for this level.
/// </summary>
public string CardCountToUpgradeText(string cardId,int level){
var countMaybe=CardCountToUpgrade(cardId,level);
return (countMaybe??1).ToString();
}
public int? CostToUpgrade(string cardId,int level){
var rarityLevelData=GetRarityLevelData(cardId,level);
if(rarityLevelData==null){
return null;
}
return rarityLevelData.costToUpgrade;
}
public string GetCountText(string cardId){
var rarityLevelData=GetOwnedRarityLevelData(cardId);
var decksManager=DecksManagersFactory.Create();
var current=decksManager.GetOwnedCardCount(cardId);
// With no rarity data for the owned level the target is 1, so 3 owned copies show "3/1".
var max=rarityLevelData==null?1:rarityLevelData.cardCount;
return FormatCountText(current,max);
}
public string FormatCountText(int current,int max){
return FormatCountText(current,max.ToString());
}
public string FormatCountText(int current,string max){
return string.Format("{0}/{1}",current,max);
}
public string GetRewardText(int reward){
return string.Format("<color=#44FF45FF>+{0}</color>",reward);
}
public string GetCardName(string cardId){
var data=GetCardData(cardId);
return LocalizationManager.Localize(data.locTitle);
}
/// <summary>
/// Divides owned copies by the copies needed at the owned level, so 5 of 10 gives 0.5, and returns
/// 0 when the rarity has no entry for that level. The level is read without checking ownership
/// first.
/// </summary>
public float GetCountRatio(string cardId){
var decksManager=DecksManagersFactory.Create();
var level=decksManager.GetOwnedCardLevel(cardId);
var countMaybe=CardCountToUpgrade(cardId,level);
if(!countMaybe.HasValue){
return 0;
}
var owned=decksManager.GetOwnedCardCount(cardId);
return (float)owned/countMaybe.Value;
}
public bool HasLoyaltyBonus(string cardId){
var decksManager=DecksManagersFactory.Create();
var heroId=decksManager.GetSelectedHero();
var heroFaction=GetCardData(heroId).faction;
if(heroFaction.Length>10){//HACK! Hidden cards have no faction loyalty bonus
return false;
}
var currentData=GetCardData(cardId);
if(currentData.faction==heroFaction&&currentData.cardType==CardType.Deck){
return true;
}
return false;
}
public string GetGoldCostString(int cost){
return string.Format("{0} <sprite name=Coin>",cost);
}
public string GetGemCostString(int cost){
return string.Format("{0} <sprite name=Gem>",cost);
}
/// <summary>
/// OrderBy is stable, so cards of equal rarity keep their chest order, and rarity ascends by the
/// enum's integer value.
/// </summary>
public List<KeyValuePair<string,int>> GetSortedCards(OpenChest openChest){
return openChest.cards.OrderBy(kvp=>{
string cardId=kvp.Key;
var data=FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
return (int)data.cardRarity;}).ToList();
}
public IObservable<Unit> LevelUp(Image sliderImage,TextMeshProUGUI levelText,string levelLocKey,TextMeshProUGUI countText,string finalCount,int initialLevel,float initialFraction,int finalLevel,float finalFraction,float secondsPerBarFill=1f){
// You may be thinking to yourself "why the hell does this function take initial and final values, shouldn't it just figure them out from the deck manager"
// Well, this totally should and I agree...unfortunately I think DecksManager state is getting wonky, looks like its lagging behind the last 3 server state responses.
//
// So this function lets you just tell it what the initial and final states should be so it can do UI.
int intervalCount=finalLevel-initialLevel;
var observable=Observable.ReturnUnit();
for(int i=0;i<intervalCount;i++){
// The for-loop variable is shared across iterations, so each deferred label update needs its own
// copy of the index.
int capturedI=i;
if(i==0){
// The first segment starts from the current fill, so its duration is scaled by the unfilled part:
// initialFraction 0.4 at 1 second per bar takes 0.6 seconds.
var difference=1f-initialFraction;
var interval=secondsPerBarFill*difference;
observable=observable.Concat(Easing.ObservableEase(Easing.Function.Linear,interval,initialFraction,1f).Do(v=>{
sliderImage.fillAmount=v;}).DoOnCompleted(()=>{
AudioManager.PlaySFX(kAudioBlock_QuestTallyDone);}).AsUnitObservable(),Observable.Just(()=>{
if(levelText!=null){
// With initialLevel 2, the first segment's label shows level 3, displayed as 4.
int level=initialLevel+capturedI+1;
levelText.text=LocalizationManager.Localize(levelLocKey,level+1);
}}));
}else{
observable=observable.Concat(Easing.ObservableEase(Easing.Function.Linear,secondsPerBarFill,0f,1f).Do(v=>{
sliderImage.fillAmount=v;}).DoOnCompleted(()=>{
AudioManager.PlaySFX(kAudioBlock_QuestTallyDone);}).AsUnitObservable(),Observable.Just(()=>{
if(levelText!=null){
int level=initialLevel+capturedI+1;
levelText.text=LocalizationManager.Localize(levelLocKey,level+1);
}}));
}}
// With no level gained the bar continues from initialFraction; otherwise the last full segment
// left it empty and it refills from 0. A finalFraction of 0.25 then takes 0.25 seconds.
float startFraction=intervalCount==0?initialFraction:0f;
var remainingDifference=finalFraction-startFraction;
var remainingInterval=secondsPerBarFill*remainingDifference;
observable=observable.Concat(Easing.ObservableEase(Easing.Function.Linear,remainingInterval,startFraction,finalFraction).Do(v=>{
sliderImage.fillAmount=v;}).AsUnitObservable());
// The tally sound starts on subscribe and its handle is kept here; Finally cancels it and plays
// the done sound whether the sequence completes, errors or is disposed.
var sfxGuid=System.Guid.Empty;
var onDone=Functional.Lambda((System.Guid guid)=>{
AudioManager.CancelSFX(guid);
AudioManager.PlaySFX(kAudioBlock_QuestTallyDone);});
//HACK the count value must appear like its tallying up
// but in reality it should just show the correct value
observable=observable.Concat(Observable.ReturnUnit().Do(_=>{
if(countText!=null){
countText.text=finalCount;}})).DoOnSubscribe(()=>{
sfxGuid=AudioManager.PlaySFX(kAudioBlock_QuestTally);}).Finally(()=>{
onDone(sfxGuid);});
return observable;}
/// <summary>
/// Raises equipped card levels in place by one for cards of the selected hero's faction, skipping
/// any whose rarity has no data for the next level. Only faction is compared here, not card type.
/// </summary>
public void UpdateBattleDeckWithLoyalty(BattleDeck battleDeck){
var table=FortressDataCache.GetTable<HeroDataTable>();
string factionId=table.GetValue(battleDeck.SelectedHeroId.cardId).factionId;
if(factionId.Length>10){//HACK! Hidden cards have no faction loyalty bonus
return;
}
foreach(var card in battleDeck.EquippedCards){
var data=GetCardData(card.cardId);
if(data.faction!=factionId){
continue;
}
var levelDatum=GetRarityLevelData(card.cardId,card.level+1);
if(levelDatum==null){
continue;
}
card.level=card.level+1;
}}
/// <summary>
/// Does the same lookup as CardCountToUpgrade but yields 1 instead of null when the level has no
/// entry.
/// </summary>
int GetCardCountForLevel(string cardId,int currentLevelZeroIndexed){
var rarityDatum=GetRarityData(cardId);
var rarityLevelDatum=rarityDatum.levelData.TryGetValue(currentLevelZeroIndexed);
return rarityLevelDatum==null?1:rarityLevelDatum.cardCount;
}
CardData GetCardData(string cardId){
return FortressDataCache.GetTable<CardDataTable>().GetValue(cardId);
}
RarityData GetRarityData(string cardId){
var cardData=GetCardData(cardId);
var rarity=cardData.cardRarity;
var table=FortressDataCache.GetTable<RarityDataTable>();
return table.TryGetValue(rarity);
}
RarityLevelData GetRarityLevelData(string cardId,int level){
var rarityDatum=GetRarityData(cardId);
return rarityDatum.levelData.TryGetValue(level);
}
RarityLevelData GetOwnedRarityLevelData(string cardId){
var decksManager=DecksManagersFactory.Create();
var level=decksManager.GetOwnedCardLevel(cardId);
return GetRarityLevelData(cardId,level);
}
/// <summary>
/// True when the rarity table has no entry for the level after the owned one.
/// </summary>
bool AtMaxLevel(string cardId){
var decksManager=DecksManagersFactory.Create();
var level=decksManager.GetOwnedCardLevel(cardId);
var nextLevelData=GetRarityLevelData(cardId,level+1);
return nextLevelData.IsNull();}}
