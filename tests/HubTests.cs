// The front-end hub and the post-battle notices it shows on return.
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class HubTests : FrontEndTest
{
    [Fact]
    public void PagesHudAndBackKeyQuitConfirm()
    {
        BootNamed();
        Assert.Equal(2, Hub.CurrentPage);
        Hub.GoToScreen3(true);
        Assert.Equal(3, Hub.CurrentPage);
        Assert.Equal("hud_damien", GameObject.Find("Hud/Hero").GetComponent<Image>().sprite.name);

        Wait(4); // the back key counts from the hub's fourth second
        Player.Press(KeyCode.Escape);
        Press(Shown<ConfirmController>(Popups), "No");
        Assert.True(RunUntil(() => Idle(Popups), 5));
        Assert.False(Player.HasQuit);

        Player.Press(KeyCode.Escape);
        Press(Shown<ConfirmController>(Popups), "Yes");
        Assert.True(RunUntil(() => Player.HasQuit, 5));
    }

    [Fact]
    public void AQuestCompletionAndARewardChestAreShownOneAfterTheOther()
    {
        BootNamed();
        var decks = Resolve<IDecksManager>();
        Resolve<IFrontEndMessageManager>().AddQuestCompletion("quest_level2");
        decks.OpenChest("chest_wood", CreditReason.BattleResult,
            Observable.Return(new OpenChest { softCurrency = 15, cards = new Dictionary<string, int> { { "card_ded_deck1", 2 } } }));

        var quest = Shown<QuestCompletionPopupController>(Popups);
        Assert.Equal("quest_level2_title", Find<TextMeshProUGUI>(quest, "SubTitle").text);
        Assert.Equal("50", Find<TextMeshProUGUI>(quest, "Gold").text);
        Assert.True(Idle(Menus));
        Assert.True(TapUntil(() => Idle(Popups), 5), "the quest completion did not close");

        var chest = Shown<ChestOpenController>(Menus);
        Assert.True(TapUntil(() => Find<Transform>(chest, "Summary").childCount == 2, 20), "the chest did not show its summary");
        Assert.True(TapUntil(() => { if (chest != null) Press(chest, "Screen"); return Idle(Menus); }, 5), "the chest did not close");
        Assert.Equal(15, Resolve<ICurrencyManager>().SoftCurrency.Value);
        Assert.Equal(3, decks.GetOwnedCardCount("card_ded_deck1"));
    }
}
