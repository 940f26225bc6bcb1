// Decks and cards on the deck page: build and edit a deck, inspect and upgrade a card.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class DeckTests : FrontEndTest
{
    [Fact]
    public void ACardGoesIntoTheTappedSlotAndAWeaponIsPicked()
    {
        BootNamed();
        Hub.GoToScreen3(true);
        Press(Card("card_ded_deck9"), "Use");
        var useCard = Shown<UseCardController>(Menus);
        Player.Tap(useCard.transform.Find("Slot0").position);

        Assert.True(RunUntil(() => Idle(Menus), 5), "the use-card menu did not close");
        Assert.Equal("card_ded_deck9", Resolve<IDecksManager>().GetDeckCardIdForSlot(0));
        var sent = Sent("DecksManager_SetDeckCardIdForSlot");
        Assert.Equal("card_ded_deck9", sent["deckCardId"]);
        Assert.Equal(0L, sent["deckSlotIndex"]);
        Assert.NotNull(Card("card_ded_deck1"));

        Press(Object.FindObjectOfType<DeckPanel>(), "SelectWeapon");
        var weapons = Shown<WeaponSelectController>(Menus);
        Press(weapons.GetComponentsInChildren<CardController>().Single(c => c.CardId == "card_ded_axe"), "Use");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the weapon menu did not close");
        Assert.Equal("card_ded_axe", Resolve<IDecksManager>().GetWeaponCardId());
        Assert.Equal("card_ded_axe", Sent("DecksManager_SetWeaponCardId")["weaponCardId"]);
    }

    [Fact]
    public void AnUpgradeIsRefusedShortOfGoldAndSpendsItOtherwise()
    {
        BootNamed();
        Hub.GoToScreen3(true);
        var decks = Resolve<IDecksManager>();
        var currency = Resolve<ICurrencyManager>();

        Press(Card("card_ded_deck9"), "Info");
        Press(Shown<CardInfoController>(Menus), "Upgrade");
        Assert.Equal("info_not_enough_gold_message", Message(Shown<InfoController>(Popups)));
        Assert.Equal(1, decks.GetOwnedCardLevel("card_ded_deck9"));
        Assert.Null(Sent("DecksManager_UpgradeCard"));
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups) && Idle(Menus), 5));

        currency.CreditSoftCurrency(25, CreditReason.QuestReward);
        Press(Card("card_ded_deck9"), "Info");
        var info = Shown<CardInfoController>(Menus);
        Assert.Equal("20 <sprite name=Coin>", Find<TextMeshProUGUI>(info, "Upgrade/Cost").text);
        Press(info, "Upgrade");
        Assert.Equal(2, decks.GetOwnedCardLevel("card_ded_deck9"));
        Assert.Equal(5, currency.SoftCurrency.Value);
        Assert.Equal("card_ded_deck9", Sent("DecksManager_UpgradeCard")["cardId"]);
        Assert.False(Find<Transform>(info, "Upgrade").gameObject.activeSelf);
    }

    /// <summary>The card the deck page lists as owned and not equipped, or null.</summary>
    static CardController Card(string cardId) =>
        Object.FindObjectOfType<DeckPanel>().GetComponentsInChildren<CardController>().SingleOrDefault(c => c.CardId == cardId);
}
