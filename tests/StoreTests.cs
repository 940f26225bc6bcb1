// Chests and the store: chest slots, store purchases, rewarded video ads.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class StoreTests : FrontEndTest
{
    [Fact]
    public void AChestUnlocksOnATimerAndOpensNowOnlyForTheGemsItCosts()
    {
        BootNamed();
        var chests = Resolve<ILockedChestManager>();
        var currency = Resolve<ICurrencyManager>();
        chests.AddLockedChest(new LockedChest { chestId = "chest_wood", medalLevel = 0 });
        chests.AddLockedChest(new LockedChest { chestId = "chest_wood", medalLevel = 0 });

        Press(TapChest(1), "Buttons/Unlock");
        Assert.True(RunUntil(() => Idle(Menus), 5));
        Assert.Equal(1, chests.GetCurrentUnlockingChestIndex());
        Assert.Equal(1L, Sent("LockedChestManager_StartUnlocking")["index"]);

        var info = TapChest(0);
        Assert.Equal("6 <sprite name=Gem>", Find<TextMeshProUGUI>(info, "Buttons/UnlockNow/Cost").text);
        Press(info, "Buttons/UnlockNow");
        Assert.Equal("You don't have enough gems.", Message(Shown<InfoController>(Popups)));
        Assert.Equal("chest_wood", chests.GetChestIdForSlot(0));
        Assert.Null(Sent("LockedChestManager_OpenNow"));
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups) && Idle(Menus), 5));

        currency.CreditHardCurrency(6, CreditReason.StorePurchase);
        Press(TapChest(0), "Buttons/UnlockNow");
        Assert.NotNull(Shown<ChestOpenController>(Menus));
        Assert.Equal(0L, Sent("LockedChestManager_OpenNow")["index"]);
        Assert.Null(chests.GetChestIdForSlot(0));
        Assert.Equal(0, currency.HardCurrency.Value);
    }

    [Fact]
    public void GoldIsBoughtForGemsAndAGemPackIsNeverPaidFor()
    {
        BootNamed();
        var currency = Resolve<ICurrencyManager>();
        Tab("CashShop");

        Press(StoreItem("Gold"), "Buy");
        Press(Shown<GoldInfoController>(Menus), "Buy");
        Assert.Equal("Collect more gems and come back.", Message(Shown<InfoController>(Popups)));
        Assert.Equal(0, currency.SoftCurrency.Value);
        Assert.Null(Sent("StoreManager_BuySC"));
        Player.Tap(Vector2.zero);
        Assert.True(RunUntil(() => Idle(Popups) && Idle(Menus), 5));

        currency.CreditHardCurrency(10, CreditReason.AdReward);
        Press(StoreItem("Gold"), "Buy");
        Press(Shown<GoldInfoController>(Menus), "Buy");
        Assert.True(RunUntil(() => Sent("StoreManager_BuySC") != null, 5));
        Assert.Equal("sc_pack_small", Sent("StoreManager_BuySC")["packId"]);
        Assert.Equal(100, currency.SoftCurrency.Value);
        Assert.Equal(0, currency.HardCurrency.Value);
        Assert.True(RunUntil(() => Idle(Menus), 5));

        Press(StoreItem("Gems"), "Buy");
        Assert.Equal("The purchase could not be completed: PaymentDeclined", Message(Shown<InfoController>(Popups)));
        Assert.Equal(0, currency.HardCurrency.Value);
    }

    [Fact]
    public void NoRewardedVideoIsEverReadySoATapGivesNoReward()
    {
        BootNamed();
        var ad = GameObject.Find("Pages/CashShop/Content/AdReward").GetComponent<Button>();
        Assert.True(RunUntil(() => ad.interactable, 5), "the ad button never answered");

        ad.onClick.Invoke();
        Assert.False(ad.interactable);
        Assert.Equal("ad_unavailable", ad.GetComponent<Image>().sprite.name);
        Assert.True(RunUntil(() => ad.interactable, 5), "the ad button stayed off");
        Assert.Null(Sent("CurrencyManager_RewardHardCurrency"));
        Assert.Equal(0, Resolve<ICurrencyManager>().HardCurrency.Value);
        Assert.True(Idle(Popups));
    }

    static StoreItemPanel StoreItem(string name) => GameObject.Find("Pages/CashShop/Content/" + name).GetComponentInChildren<StoreItemPanel>();

    static ChestInfoController TapChest(int slot)
    {
        GameObject.Find("Pages/Fight/Chest" + slot).GetComponent<Button>().onClick.Invoke();
        return Shown<ChestInfoController>(Menus);
    }
}
