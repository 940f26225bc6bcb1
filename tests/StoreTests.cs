// Chests and the store: chest slots, store purchases, rewarded video ads.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests drive the UI by pressing child paths under the Fight page, store items and shown menus,
/// then check both on-screen text and the requests recorded by Sent, which yields null for a
/// request never sent.
/// </summary>
public class StoreTests : FrontEndTest
{
    [Fact]
    public void AWonChestGoesToASlotAndOpensWhenUnlockedOrNowForTheGemsItCosts()
    {
        BootNamed();
        using var log = new LogCapture();
        var chests = Resolve<ILockedChestManager>();
        var currency = Resolve<ICurrencyManager>();
        WinAChest();
        // The token counter reads tokens won against tokens needed, so one win gives 1/2.
        Assert.True(RunUntil(() => Find<TextMeshProUGUI>(Fight, "TokenChest/Text").text == "1/2", 1), "the won token was not counted");
        Press(Fight, "TokenChest");
        // The condition never holds, so this only runs the game for half a second, giving a
        // wrongly sent open request time to appear before the next assert.
        RunUntil(() => false, 0.5f);
        // A token chest at 1/2 is not full, so pressing it must not ask the server to open it.
        Assert.Null(Sent("ChestTokensManager_OpenChest"));

        var info = TapChest(0);
        Assert.Equal("6 <sprite name=Gem>", Find<TextMeshProUGUI>(info, "Buttons/UnlockNow/Cost").text);
        Press(info, "Buttons/UnlockNow");
        // The player can't pay the 6 gems shown above, so the refusal comes before any request and
        // the chest stays in slot 0.
        Assert.Equal("You don't have enough gems.", Message(Shown<InfoController>(Popups)));
        Assert.Equal("chest_wood", chests.GetChestIdForSlot(0));
        Assert.Null(Sent("LockedChestManager_OpenNow"));
        // A tap anywhere closes the refusal popup; waiting for both stacks to go idle keeps later
        // presses from landing on a closing menu.
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups) && Idle(Menus), 5));

        Press(TapChest(0), "Buttons/Unlock");
        Assert.True(RunUntil(() => Idle(Menus), 5));
        // The slot index arrives as a long (0L), so comparing with an int 0 would fail.
        Assert.Equal(0L, Sent("LockedChestManager_StartUnlocking")["index"]);
        Assert.True(RunUntil(() => Find<Transform>(Fight, "Chest0/Open").gameObject.activeSelf, 5), "the unlocked chest is not ready"); // the server's unlock time is past
        Press(Fight, "Chest0");
        CloseChest(Shown<ChestOpenController>(Menus));
        // Opening a ready chest goes out as the same OpenNow request that the unlock-now button
        // uses.
        Assert.Equal(0L, Sent("LockedChestManager_OpenNow")["index"]);
        Assert.Null(chests.GetChestIdForSlot(0));
        Assert.Equal(2, currency.HardCurrency.Value);

        // The next win levels the hero up, and the hero quest's gems pay for the next chest at once.
        WinAChest();
        Assert.Equal("Hero Level Up", Find<TextMeshProUGUI>(Shown<QuestCompletionPopupController>(Popups), "SubTitle").text);
        Assert.True(TapUntil(() => Idle(Popups), 5));
        CloseChest(Shown<ChestOpenController>(Menus));
        Press(TapChest(0), "Buttons/UnlockNow");
        CloseChest(Shown<ChestOpenController>(Menus));
        Assert.Null(chests.GetChestIdForSlot(0));
        // Expects 3 gems: 2 + 2 + 5 - 6, the 6 being the unlock-now cost shown on the chest.
        Assert.Equal(2 + 2 + 5 - 6, currency.HardCurrency.Value);

        // Two wins' tokens fill the token chest, which opens on a tap.
        Assert.Equal("2/2", Find<TextMeshProUGUI>(Fight, "TokenChest/Text").text);
        Press(Fight, "TokenChest");
        CloseChest(Shown<ChestOpenController>(Menus));
        Assert.NotNull(Sent("ChestTokensManager_OpenChest"));
        // Opening the full token chest spends its tokens, so the counter falls back to 0/2.
        Assert.Equal("0/2", Find<TextMeshProUGUI>(Fight, "TokenChest/Text").text);
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    [Fact]
    public void GoldAndAChestAreBoughtForGemsOnlyWithEnoughAndAGemPackIsNeverPaidFor()
    {
        BootNamed();
        using var log = new LogCapture();
        var currency = Resolve<ICurrencyManager>();
        Tab("CashShop");

        Press(StoreItem("Gems"), "Buy");
        // Paying for a gem pack is declined, so the popup shows the decline reason and no gems are
        // added.
        Assert.Equal("The purchase could not be completed: PaymentDeclined", Message(Shown<InfoController>(Popups)));
        Assert.Equal(0, currency.HardCurrency.Value);
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups), 5));

        Press(StoreItem("Gold"), "Buy");
        Press(Shown<GoldInfoController>(Menus), "Buy");
        Assert.Equal("Collect more gems and come back.", Message(Shown<InfoController>(Popups)));
        Assert.Equal(0, currency.SoftCurrency.Value);
        // With no gems, buying gold is refused before any BuySC request is sent.
        Assert.Null(Sent("StoreManager_BuySC"));
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups) && Idle(Menus), 5));

        Assert.Equal("10 <sprite name=Gem>", Find<TextMeshProUGUI>(StoreItem("Chest"), "Buy/Cost").text);
        Press(StoreItem("Chest"), "Buy");
        Press(Shown<ChestInfoController>(Menus), "Buttons/Buy");
        Assert.Equal("You don't have enough gems.", Message(Shown<InfoController>(Popups)));
        // The 10-gem chest is refused in the same way, with no BuyChest request.
        Assert.Null(Sent("StoreManager_BuyChest"));
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups) && Idle(Menus), 5));

        // The gift gives the gems the later purchases spend; the expected totals below start from
        // 100 gems.
        ClaimGift();
        Tab("CashShop");
        Press(StoreItem("Gold"), "Buy");
        Press(Shown<GoldInfoController>(Menus), "Buy");
        // The gold purchase is only checked once its request has gone out, since the player loop
        // sends it asynchronously.
        Assert.True(RunUntil(() => Sent("StoreManager_BuySC") != null, 5));
        Assert.Equal("sc_pack_small", Sent("StoreManager_BuySC")["packId"]);
        Assert.Equal(200 + 100, currency.SoftCurrency.Value);
        Assert.True(RunUntil(() => Idle(Menus), 5));

        Press(StoreItem("Chest"), "Buy");
        Press(Shown<ChestInfoController>(Menus), "Buttons/Buy");
        CloseChest(Shown<ChestOpenController>(Menus));
        Assert.Equal("chest_wood", Sent("StoreManager_BuyChest")["chestId"]);
        // Gold is 315: the 300 from the pack plus the chest's 15 gold reward.
        Assert.Equal(200 + 100 + 15, currency.SoftCurrency.Value);
        // Expects 80 gems: 100 less the 10 on the chest's label and 10 more.
        Assert.Equal(100 - 10 - 10, currency.HardCurrency.Value);
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    [Fact]
    public void TheStoreChestIsPricedByEachRankAndBoughtAndOpenedAtSilver()
    {
        BootNamed();
        using var log = new LogCapture();
        // The cheat raises the medal rank to 1; the store chest's price follows the rank.
        SmartConsole.ExecuteLine("cheat.levelupmedal");
        Assert.Equal(1, Resolve<IMedalsManager>().MedalsLevel);
        var currency = Resolve<ICurrencyManager>();
        ClaimGift();
        Tab("CashShop");
        // Prices traced through these tests are 10 gems at rank 0, 20 at rank 1 and 30 at rank 2.
        Assert.Equal("20 <sprite name=Gem>", Find<TextMeshProUGUI>(StoreItem("Chest"), "Buy/Cost").text);
        Press(StoreItem("Chest"), "Buy");
        Press(Shown<ChestInfoController>(Menus), "Buttons/Buy");
        CloseChest(Shown<ChestOpenController>(Menus));
        Assert.Equal("chest_wood", Sent("StoreManager_BuyChest")["chestId"]);
        // Expects 80: 100 gift gems less the 20 the chest cost at rank 1.
        Assert.Equal(100 - 20, currency.HardCurrency.Value);
        SmartConsole.ExecuteLine("cheat.levelupmedal");
        Assert.Equal("30 <sprite name=Gem>", Find<TextMeshProUGUI>(StoreItem("Chest"), "Buy/Cost").text);
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    [Fact]
    public void AChestOpenedAtThePlayersOwnPaceListsEachRewardOnce()
    {
        BootNamed();
        using var log = new LogCapture();
        ClaimGift();
        Tab("CashShop");
        Press(StoreItem("Chest"), "Buy");
        Press(Shown<ChestInfoController>(Menus), "Buttons/Buy");
        var chest = Shown<ChestOpenController>(Menus);
        var summary = Find<Transform>(chest, "Summary");
        // One tap on each reward once it has settled, none while the chest lifts to the summary.
        for (var i = 0; i < 10 && !RunRealtimeUntil(() => summary.childCount > 0, 1.5f); i++)
        {
            Player.Tap(Vector2.zero);
            Player.RunFrame();
        }
        Assert.True(summary.childCount > 0, "the summary did not show");
        // Two more real seconds let any duplicate summary entry appear before the count is
        // checked.
        RunRealtimeUntil(() => false, 2);
        Assert.Equal(2, summary.childCount); // StoreManager_BuyChest.json: 15 gold and one card
        CloseChest(chest);
        Assert.False(log.Has("Exception") || log.Has("RESTART"));
    }

    [Fact]
    public void NoRewardedVideoIsEverReadySoATapGivesNoReward()
    {
        BootNamed();
        var ad = GameObject.Find("Pages/CashShop/Content/AdReward").GetComponent<Button>();
        // The button is checked only after it becomes interactable.
        Assert.True(RunUntil(() => ad.interactable, 5), "the ad button never answered");

        ad.onClick.Invoke();
        // Clicking switches the button off at once and shows the unavailable sprite.
        Assert.False(ad.interactable);
        Assert.Equal("ad_unavailable", ad.GetComponent<Image>().sprite.name);
        // The button comes back on with no reward request sent, no gems added and no popup shown.
        Assert.True(RunUntil(() => ad.interactable, 5), "the ad button stayed off");
        Assert.Null(Sent("CurrencyManager_RewardHardCurrency"));
        Assert.Equal(0, Resolve<ICurrencyManager>().HardCurrency.Value);
        Assert.True(Idle(Popups));
    }

    /// <summary>Wins a battle, whose chest the results show and the first slot then holds.</summary>
    static void WinAChest()
    {
        var results = WinBattle();
        Assert.True(Find<Transform>(results, "LockedChest").gameObject.activeSelf && Find<Transform>(results, "LockedChest").childCount == 1, "the won chest was not shown");
        Press(results, "Continue");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the results menu stayed");
        // Only slot 0 is checked, so each WinAChest call in the first test expects that slot to be
        // empty before the win.
        Assert.Equal("chest_wood", Resolve<ILockedChestManager>().GetChestIdForSlot(0));
        Assert.True(Find<Transform>(Fight, "Chest0/Locked").gameObject.activeSelf);
    }

    static Transform Fight => GameObject.Find("Pages/Fight").transform;

    /// <summary>
    /// Store items are found by their name under the CashShop content, such as Gems, Gold or Chest.
    /// </summary>
    static StoreItemPanel StoreItem(string name) => GameObject.Find("Pages/CashShop/Content/" + name).GetComponentInChildren<StoreItemPanel>();

    static ChestInfoController TapChest(int slot)
    {
        // Pressing a chest slot on the Fight page opens its info menu, which is returned for its
        // buttons.
        Press(Fight, "Chest" + slot);
        return Shown<ChestInfoController>(Menus);
    }
}
