// Decks and cards on the deck page: build and edit a deck, inspect and upgrade a card.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Drives the front end's deck page with simulated taps and presses, then checks each action three
/// ways: the decks or currency manager's state, the message recorded by Sent (null when none went
/// out), and the texts and active objects on screen. Each test starts from its own BootNamed boot.
/// Most capture the log and end by asserting it has no exception or RESTART line. Card and Equipped
/// find cards by reading the deck panel's Available list and its EquippedCards slots. Localize
/// resolves the expected texts through the game's localization manager, so the tests do not depend
/// on fixed strings.
/// </summary>
public class DeckTests : FrontEndTest
{
    [Fact]
    public void ACardGoesIntoTheTappedSlotAndAWeaponIsPicked()
    {
        BootNamed();
        Tab("Decks");
        Press(Card("card_ded_deck9"), "Use");
        var useCard = Shown<UseCardController>(Menus);
        // The card is placed by tapping the screen position of the menu's Slot0 child, not by
        // calling a handler.
        Player.Tap(useCard.transform.Find("Slot0").position);

        Assert.True(RunUntil(() => Idle(Menus), 5), "the use-card menu did not close");
        Assert.Equal("card_ded_deck9", Resolve<IDecksManager>().GetDeckCardIdForSlot(0));
        var sent = Sent("DecksManager_SetDeckCardIdForSlot");
        Assert.Equal("card_ded_deck9", sent["deckCardId"]);
        // The slot index is expected as a long, so the value is written 0L; an int 0 would not
        // equal it.
        Assert.Equal(0L, sent["deckSlotIndex"]);
        // card_ded_deck1 must now be listed in Available, which holds the cards that are owned and
        // not equipped.
        Assert.NotNull(Card("card_ded_deck1"));

        Press(Object.FindObjectOfType<DeckPanel>(), "SelectWeapon");
        var weapons = Shown<WeaponSelectController>(Menus);
        Press(Weapon(weapons, "card_ded_axe"), "Use");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the weapon menu did not close");
        Assert.Equal("card_ded_axe", Resolve<IDecksManager>().GetWeaponCardId());
        Assert.Equal("card_ded_axe", Sent("DecksManager_SetWeaponCardId")["weaponCardId"]);
    }

    /// <summary>
    /// The first upgrade attempt happens before ClaimGift, with too little gold; the second happens
    /// after it.
    /// </summary>
    [Fact]
    public void AnUpgradeIsRefusedShortOfGoldAndSpendsItOtherwise()
    {
        BootNamed();
        Tab("Decks");
        var decks = Resolve<IDecksManager>();
        var currency = Resolve<ICurrencyManager>();

        Press(Card("card_ded_deck9"), "Info");
        Press(Shown<CardInfoController>(Menus), "Upgrade");
        Assert.Equal("You don't have enough gold.", Message(Shown<InfoController>(Popups)));
        Assert.Equal(1, decks.GetOwnedCardLevel("card_ded_deck9"));
        // A refusal changes nothing: the card stays at level 1 and no upgrade message is sent.
        Assert.Null(Sent("DecksManager_UpgradeCard"));
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups) && Idle(Menus), 5));

        // The Decks tab is opened again after the gift is claimed before the card is looked up.
        ClaimGift();
        Tab("Decks");
        Press(Card("card_ded_deck9"), "Info");
        var info = Shown<CardInfoController>(Menus);
        // The cost text carries a TextMeshPro sprite tag for the coin icon.
        Assert.Equal("20 <sprite name=Coin>", Find<TextMeshProUGUI>(info, "Upgrade/Cost").text);
        var stat = Find<TextMeshProUGUI>(info.GetComponentInChildren<StatPanel>(), "Text");
        // The stat text is saved before the upgrade so the assertion below can show that it
        // changed.
        var compared = stat.text;
        Press(info, "Upgrade");
        Assert.Equal(2, decks.GetOwnedCardLevel("card_ded_deck9"));
        // The balance is 200 after the gift, and the upgrade costs the 20 shown on the button, so
        // 180 remains.
        Assert.Equal(200 - 20, currency.SoftCurrency.Value);
        Assert.Equal("card_ded_deck9", Sent("DecksManager_UpgradeCard")["cardId"]);
        // After the upgrade, the Upgrade button is hidden.
        Assert.False(Find<Transform>(info, "Upgrade").gameObject.activeSelf);
        Assert.NotEqual(compared, stat.text); // the next level's comparison gives way to the new level's stats
    }

    [Fact]
    public void ACardUpgradedAfterAWinAndTheAxePlayInTheNextMatch()
    {
        BootNamed();
        using var log = new LogCapture();
        // A won battle comes before the upgrade. The test then waits for the hub and the menus to
        // be idle before it opens the Decks tab.
        Press(WinBattle(), "Continue");
        Assert.True(RunUntil(() => Hub != null && Idle(Menus), 30), "the front end did not come back");
        Settle();
        Tab("Decks");
        Press(Card("card_ded_deck9"), "Info");
        Press(Shown<CardInfoController>(Menus), "Upgrade");
        Assert.Equal(2, Resolve<IDecksManager>().GetOwnedCardLevel("card_ded_deck9"));
        Press(Shown<CardInfoController>(Menus), "Use");
        Player.Tap(Shown<UseCardController>(Menus).transform.Find("Slot0").position);
        Assert.True(RunUntil(() => Idle(Menus), 5), "the use-card menu did not close");
        Press(Object.FindObjectOfType<DeckPanel>(), "SelectWeapon");
        Press(Weapon(Shown<WeaponSelectController>(Menus), "card_ded_axe"), "Use");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the weapon menu did not close");

        PressBattle();
        var game = Resolve<IInstanceProvider>().Get<IBattleGameState>();
        var hero = (Hero)Resolve<IInstanceProvider>().Get<IBattleState>().HeroForTeam(game.LocalTeam);
        // The weapon is clicked only after the match timer stops blocking card use; if clicked
        // earlier, the ability would not fire.
        Assert.True(RunUntil(() => !Resolve<IInstanceProvider>().Get<IMatchTimer>().BlockCardUse, 6), "the countdown did not end");
        ((Component)game).transform.Find("HUDCanvas/Abilities/Weapon").GetComponent<Draggable>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        // NotCooledDown right after the click shows that the axe ability was used.
        Assert.Equal(CanUseCondition.NotCooledDown, hero.GetAbilityController().CanUseAbility("ability_ded_axe"));
        // The win console command ends the match, and the results menu must then appear.
        SmartConsole.ExecuteLine("win");
        Shown<BattleResultsController>(Menus);
        Assert.False(log.Has("Exception") || log.Has("RESTART"), "the log has an error");
    }

    [Fact]
    public void TheHeroButtonPicksAnotherHeroWhoseDeckShows()
    {
        BootNamed();
        using var log = new LogCapture();
        Tab("Decks");
        var deck = Object.FindObjectOfType<DeckPanel>();
        Press(deck, "Hero");
        var pick = Shown<HeroSelectController>(Menus);
        Assert.Equal(Localize("card_ded_damien_title"), Find<TextMeshProUGUI>(pick, "Name").text);
        // Only the selected cell shows Use. Damien starts selected, so Vianna's Use is hidden.
        Assert.False(Find<Transform>(pick, "Grid/card_spd_vianna/Use").gameObject.activeSelf); // only the selected cell offers Use
        Press(pick, "Grid/card_spd_vianna");
        Assert.Equal(Localize("card_spd_vianna_title"), Find<TextMeshProUGUI>(pick, "Name").text);
        Assert.False(Find<Transform>(pick, "Grid/card_ded_damien/Use").gameObject.activeSelf);
        Press(pick, "Grid/card_spd_vianna/Use");

        Assert.True(RunUntil(() => Idle(Menus), 5), "the hero select did not close");
        var sent = Sent("DecksManager_SetSelectedHero");
        Assert.Equal("card_spd_vianna", sent["heroId"]);
        // The tutorial flag is sent as the string "False".
        Assert.Equal("False", sent["isTutorialSelect"]);
        Assert.Equal(Localize("card_spd_vianna_title"), Find<TextMeshProUGUI>(deck, "Hero/Name").text);
        // Vianna's deck has card_ded_deck9 in slot 0 and card_ded_deck1 in Available, so deck9 is
        // missing from Available.
        Assert.Equal("card_ded_deck9", Equipped(0).CardId);
        Assert.NotNull(Card("card_ded_deck1"));
        Assert.Null(Card("card_ded_deck9"));
        Assert.False(log.Has("Exception:") || log.Has("RESTART"));
    }

    [Fact]
    public void ClosingTheHeroSelectLeavesTheHeroAndClosesItsInfoFirst()
    {
        BootNamed();
        using var log = new LogCapture();
        Tab("Decks");
        Press(Object.FindObjectOfType<DeckPanel>(), "Hero");
        var pick = Shown<HeroSelectController>(Menus);
        // The first press selects Vianna and the second opens her info with its stats.
        Press(pick, "Grid/card_spd_vianna");
        Press(pick, "Grid/card_spd_vianna");
        Assert.True(Find<Transform>(pick, "Info/Stats/Stat0").gameObject.activeSelf, "the hero's stats are not shown");
        Assert.NotEmpty(Find<TextMeshProUGUI>(pick, "Info/Stats/Stat0/Text").text);

        // The first Close shuts only the hero info. After a second, the hero select is still the
        // current menu.
        Press(pick, "Close");
        Wait(1);
        Assert.Same(pick.gameObject, Menus.CurrentMenu);
        Press(pick, "Close");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the hero select did not close");
        // Closing without Use keeps Damien selected and sends no selection.
        Assert.Equal("card_ded_damien", Resolve<IDecksManager>().GetSelectedHero());
        Assert.Null(Sent("DecksManager_SetSelectedHero"));
        Assert.False(log.Has("Exception:") || log.Has("RESTART"));
    }

    [Fact]
    public void AnEquippedCardsInfoShowsItsStatsAndAStatsPopup()
    {
        BootNamed();
        using var log = new LogCapture();
        Tab("Decks");
        Press(Equipped(1), "Info");
        var info = Shown<CardInfoController>(Menus);
        // The equipped card in slot 1 is at level 2, holds 1 of the 2 copies needed, and costs 3
        // energy.
        Assert.Equal("Level <color=yellow>2</color>", Find<TextMeshProUGUI>(info, "Level").text);
        Assert.Equal("1/2", Find<TextMeshProUGUI>(info, "Count").text);
        Assert.Equal("3", Find<TextMeshProUGUI>(info, "Energy/Cost").text);
        Assert.Equal(Localize("cardPanel_equipped"), Find<TextMeshProUGUI>(info, "Substitute").text);
        // An equipped card's info offers neither Use nor Upgrade. The Substitute text says the
        // card is equipped.
        Assert.False(Find<Transform>(info, "Use").gameObject.activeSelf);
        Assert.False(Find<Transform>(info, "Upgrade").gameObject.activeSelf);
        var stat = info.GetComponentInChildren<StatPanel>();
        Assert.NotEmpty(Find<TextMeshProUGUI>(stat, "Text").text);

        Press(stat, "Info");
        var popup = Shown<CardInfoPopupController>(Popups);
        // The popup's title repeats the label of the stat it was opened from.
        Assert.Equal(Find<TextMeshProUGUI>(stat, "Label").text, Find<TextMeshProUGUI>(popup, "Title").text);
        Assert.NotEmpty(Find<TextMeshProUGUI>(popup.GetComponentInChildren<StatPanel>(), "Text").text);
        // A tap at the screen origin closes the stat popup.
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups), 5), "the stat popup did not close");
        Press(info, "Cancel");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the card info did not close");
        Assert.False(log.Has("Exception:") || log.Has("RESTART"));
    }

    [Fact]
    public void AWeaponsInfoEquipsItAndTheHubStillAnswersAfter()
    {
        BootNamed();
        using var log = new LogCapture();
        Tab("Decks");
        var weapons = OpenWeapons();
        Press(Weapon(weapons, "card_ded_sword"), "Info");
        var info = Shown<WeaponInfoController>(Menus);
        // The sword starts equipped, so its info shows the equipped text and hides Use.
        Assert.Equal(Localize("cardPanel_equipped"), Find<TextMeshProUGUI>(info, "Substitute").text);
        Assert.False(Find<Transform>(info, "Use").gameObject.activeSelf);
        Press(info, "Cancel");
        // Cancel on the weapon info returns to the weapon select, and the test waits until no pop
        // is in progress.
        Assert.True(RunUntil(() => Menus.CurrentMenu == weapons.gameObject && !Menus.Popping, 5), "the weapon info did not close");
        Press(weapons, "Cancel");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the weapon select did not close");

        // The axe is equipped first and then the sword. Each Use must clear the whole menu stack
        // and send that weapon's id.
        foreach (var weapon in new[] { "card_ded_axe", "card_ded_sword" })
        {
            Press(Weapon(OpenWeapons(), weapon), "Info");
            info = Shown<WeaponInfoController>(Menus);
            Assert.True(info.GetComponentInChildren<StatPanel>() != null, "no stats shown");
            Press(info, "Use");
            Assert.True(RunUntil(() => Idle(Menus), 5), "a menu stayed on the stack after the " + weapon + " was equipped");
            Assert.Equal(weapon, Sent("DecksManager_SetWeaponCardId")["weaponCardId"]);
        }
        // After the swipe, the hub must be on page 4.
        HubTests.Swipe(900, 100);
        Assert.Equal(4, Hub.CurrentPage);
        Wait(4); // the back key counts from the hub's fourth second
        // Escape opens a confirm popup. Answering No keeps the game running, and the battle button
        // must still work afterward.
        Player.Press(KeyCode.Escape);
        Press(Shown<ConfirmController>(Popups), "No");
        Assert.True(RunUntil(() => Idle(Popups), 5));
        PressBattle();
        Assert.False(log.Has("Exception:") || log.Has("RESTART"));
    }

    /// <summary>
    /// Passes any format parameters through to the localization manager.
    /// </summary>
    static string Localize(string key, params object[] parameters) => Resolve<ILocalizationManager>().Localize(key, parameters);

    /// <summary>The card the deck page lists as owned and not equipped, or null.</summary>
    static CardController Card(string cardId) =>
        Object.FindObjectOfType<DeckPanel>().transform.Find("Available").GetComponentsInChildren<CardController>().SingleOrDefault(c => c.CardId == cardId);

    /// <summary>The card in that slot of the deck page's equipped cards.</summary>
    static CardController Equipped(int slot) =>
        Object.FindObjectOfType<DeckPanel>().transform.Find("EquippedCards/Slot" + slot).GetComponentInChildren<CardController>();
}
