// Chests and the store: chest slots (job 28), store purchases (job 29), rewarded video ads (job 30).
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
        Assert.Equal("info_not_enough_gems_message", Find<TextMeshProUGUI>(Shown<InfoController>(Popups), "Message").text);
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

    static ChestInfoController TapChest(int slot)
    {
        GameObject.Find("Pages/Fight/Chest" + slot).GetComponent<Button>().onClick.Invoke();
        return Shown<ChestInfoController>(Menus);
    }
}
