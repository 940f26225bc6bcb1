/*
 * Sends analytics events through the injected IAnalytics service after adding device and player
 * fields to each payload. Every event goes through SendEvent, which passes its dictionary to
 * AddFortressData to add "os", "country" and "playerLevel" before forwarding. Battle-deck
 * reporting sends one event for the hero, one for the weapon and one for each equipped card. Deck
 * and match-result reporting are both skipped in single-player matches, and null inputs are logged
 * as warnings.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class FortressAnalytics : IFortressAnalytics, IDisposable
{
    #region public methods

    [Inject] CurrentMatchParameters CurrentMatchParameters;
    [Inject] IAnalytics Analytics;
    [Inject] IAuthentication Authentication;
    [Inject] IPlayerLevelManager PlayerLevelManager;

    CompositeDisposable _disposables = new CompositeDisposable();

    public void SendEvent(string eventName, Dictionary<string, object> eventData = null)
    {
        // AddFortressData creates a dictionary when eventData is null, so callers may omit it; a
        // dictionary that is passed in is filled in place and then sent.
        Analytics.SendEvent(eventName, AddFortressData(ref eventData));
    }

    public void SendBattleDeck(BattleDeck battleDeck)
    {
        if (CurrentMatchParameters.SinglePlayer)
            return;
        
        if (battleDeck.IsNull())
        {
            Debug.LogWarning("battleDeck is null");
            return;
        }

        SendCard("useHero", "heroId", "heroLevel", battleDeck.SelectedHeroId);
        SendCard("useWeapon", "weaponId", "waeponLevel", battleDeck.EquippedWeapon);

        // Each equipped card gets its own "useCard" event, so a deck with 3 cards sends up to 5
        // events; null cards are logged and skipped inside SendCard.
        foreach (var card in battleDeck.EquippedCards)
        {
            SendCard("useCard", "cardId", "cardLevel", card);
        }
    }

    public void SendMatchResults(BattleResultsMenuParams.MatchResult result, BattleDeck localDeck, BattleDeck opponentDeck)
    {
        if (CurrentMatchParameters.SinglePlayer)
            return;
        
        if (result.IsNull() || localDeck.IsNull() || opponentDeck.IsNull())
        {
            Debug.LogWarning("results, localDeck or opponentDeck is null");
        }
        
        var eventData = new Dictionary<string, object>();
        SendEvent("battleResults", eventData);
    }

    public void Dispose()
    {
        // Releases every subscription held in _disposables.
        _disposables.Dispose();
    }

    #endregion

    #region private methods

    /// <summary>
    /// Returns early on a null card and leaves eventData untouched; otherwise it replaces a null
    /// eventData with a new empty dictionary through the ref parameter.
    /// </summary>
    void AddCard(string idKey, string levelKey, BattleCard card, ref Dictionary<string, object> eventData)
    {
        if (card.IsNull())
        {
            Debug.LogWarning("card is null");
            return;
        }

        if (eventData.IsNull())
        {
            eventData = new Dictionary<string, object>();
        }
    }

    void SendCard(string key, string idKey, string levelKey, BattleCard card)
    {
        if (card.IsNull())
        {
            Debug.LogWarning("card is null");
            return;
        }

        // The level is sent one higher than stored, so a card with level 0 is reported as level 1.
        SendEvent(key, new Dictionary<string, object>
        {
            {idKey, card.cardId},
            {levelKey, (card.level + 1)},
        });
    }

    Dictionary<string, object> AddFortressData(ref Dictionary<string, object> eventData)
    {
        if (eventData.IsNull())
        {
            eventData = new Dictionary<string, object>();
        }
        // device
        AddKVP(ref eventData, "os", SystemInfo.operatingSystem);
        AddKVP(ref eventData, "country", Authentication.CountryCode);
        // The player level is offset by one in the same way as card levels: a stored value of 4 is
        // reported as 5.
        AddKVP(ref eventData, "playerLevel", (PlayerLevelManager.Level.Value + 1));
        return eventData;
    }

    void AddKVP(ref Dictionary<string, object> eventData, string key, object value)
    {
        // The first value for a key wins: a caller that already supplied "os" keeps its own value,
        // and the duplicate is only logged.
        if (eventData.ContainsKey(key))
        {
            Debug.LogWarning("eventData already contains key [" + key + "]");
            return;
        }

        eventData[key] = value;
    }
    #endregion
}
