// The base of the front-end job tests: a booted, named player in the ready front end, and the small steps a player takes
// there (open a menu, press its buttons, tap the screen, wait for the stacks) and what the stand-in server was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public abstract class FrontEndTest : PlayerLoopTest
{
    protected static IMenuStack Menus => Resolve<IMenuStack>();
    protected static IMenuStack Popups => ProjectContext.Instance.Container.ResolveId<IMenuStack>("PopupStack");

    protected static IFrontEndGameState Hub => Resolve<IInstanceProvider>().Get<IFrontEndGameState>();

    /// <summary>Boots to the front end and answers its name prompt as a new player does.</summary>
    protected void BootNamed(string name = "Tester")
    {
        BootToFrontEnd();
        EnterName(Shown<PromptNameMenuController>(Menus), name);
        Assert.True(RunUntil(() => Idle(Menus) && Idle(Popups), 10), "the name prompt did not close");
        Settle();
    }

    /// <summary>Runs until a quarter second passes without a new request: the game sends its requests one at a time, each
    /// after the last one's reply, so a tap's request goes out at once only when the front end's first ones are answered.</summary>
    protected static void Settle()
    {
        int count = -1, quiet = 0;
        RunUntil(() =>
        {
            quiet = StandInServerLog.Requests.Count == count ? quiet + 1 : 0;
            count = StandInServerLog.Requests.Count;
            return quiet >= kSecond / 4;
        }, 5);
    }

    protected static void EnterName(PromptNameMenuController prompt, string name)
    {
        Type(Find<TMPro.TMP_InputField>(prompt, "Contents/Input"), name);
        Press(prompt, "Contents/Confirm");
    }

    /// <summary>Empties that input field, then types the keys into it one by one, as on a device's keyboard.</summary>
    protected static void Type(TMPro.TMP_InputField field, string keys)
    {
        field.textComponent.text = "";
        foreach (var key in keys) field.ProcessEvent(new Event { character = key });
    }

    /// <summary>Waits until the stack shows a menu with that controller.</summary>
    protected static T Shown<T>(IMenuStack stack) where T : Component
    {
        T shown = null;
        Assert.True(RunUntil(() => !stack.Pushing && stack.CurrentMenu != null && stack.CurrentMenu.activeInHierarchy && (shown = stack.CurrentMenu.GetComponent<T>()) != null, 10), typeof(T).Name + " did not show");
        return shown;
    }

    protected static void Wait(float seconds) => RunUntil(() => false, seconds);

    /// <summary>Taps the screen every other frame until done holds, with frames paced in real time: UniRx's Delay
    /// counts the wall clock, the engine the fixed step.</summary>
    protected static bool TapUntil(Func<bool> done, float seconds)
    {
        for (var frame = 0; frame < seconds * kSecond; frame++)
        {
            if (frame % 2 == 0) UnityEngine.StandIn.Player.Tap(Vector2.zero);
            UnityEngine.StandIn.Player.RunFrame();
            System.Threading.Thread.Sleep(1000 / kSecond);
            if (done()) return true;
        }
        return false;
    }

    /// <summary>Taps through a chest's opening to its summary and away.</summary>
    protected static void CloseChest(ChestOpenController chest) =>
        Assert.True(TapUntil(() => { if (chest != null) Press(chest, "Screen"); return Idle(Menus); }, 20), "the chest did not close");

    protected static bool Idle(IMenuStack stack) => stack.Count == 0 && stack.CurrentMenu == null && !stack.Pushing && !stack.Popping;

    protected static T Find<T>(Component root, string path) where T : Component
    {
        var child = root.transform.Find(path);
        Assert.True(child != null, path + " is not under " + root.name);
        return child.GetComponent<T>();
    }

    /// <summary>The log events of that key that the server got in this session.</summary>
    protected static IEnumerable<IDictionary<string, object>> SentAll(string eventKey) =>
        StandInServerLog.Requests.Where(r => r.TryGetValue("eventKey", out var key) && (string)key == eventKey).ToList();

    protected static IDictionary<string, object> Sent(string eventKey) => SentAll(eventKey).LastOrDefault();

    protected static string Message(InfoController info) => Find<TMPro.TextMeshProUGUI>(info, "Message").text;

    /// <summary>Claims the inbox's gift, 100 gems and 200 gold, by a tap on its row in the Leaderboard page's rewards, and
    /// waits for the server's answer.</summary>
    protected static void ClaimGift()
    {
        Tab("Leaderboard");
        EventMessageEntry gift = null;
        Assert.True(RunUntil(() => (gift = GameObject.Find("Pages/Leaderboard/Rewards/Table").GetComponentInChildren<EventMessageEntry>()) != null, 2), "no gift");
        Press(gift, "Claim");
        Settle();
    }

    /// <summary>Presses the deck page's weapon button and waits for the weapon menu.</summary>
    protected static WeaponSelectController OpenWeapons()
    {
        Press(UnityEngine.Object.FindObjectOfType<DeckPanel>(), "SelectWeapon");
        return Shown<WeaponSelectController>(Menus);
    }

    protected static CardController Weapon(WeaponSelectController weapons, string cardId) =>
        weapons.GetComponentsInChildren<CardController>().Single(c => c.CardId == cardId);

    /// <summary>Presses the battle button and waits for the match's clock.</summary>
    protected static void PressBattle()
    {
        var frontEnd = UnityEngine.Object.FindObjectOfType<FrontEndGameState>();
        Assert.True(RunUntil(() => frontEnd.BattleButton != null, 10), "the front end has no battle button");
        frontEnd.BattleButton.onClick.Invoke();
        Assert.True(RunUntil(() => Hub == null && Resolve<IInstanceProvider>().Get<IMatchTimer>()?.TimeElapsed > 0 && Idle(Menus), 30), "the match did not start");
    }

    /// <summary>Presses the battle button, wins the AI match by the console's win and goes through the results up to
    /// their continue button, which is left to the caller.</summary>
    protected static BattleResultsController WinBattle()
    {
        PressBattle();
        SmartConsole.ExecuteLine("win");
        var results = Shown<BattleResultsController>(Menus);
        Assert.True(RunRealtimeUntil(() => Find<Button>(results, "Proceed").gameObject.activeSelf, 10), "the rewards were not shown");
        Press(results, "Proceed");
        Assert.True(RunRealtimeUntil(() => Find<Button>(results, "Continue").gameObject.activeSelf, 10), "the results did not get to their end");
        return results;
    }

    /// <summary>Runs frames at the wall clock's pace: the results sequence waits on UniRx delays, which count it.</summary>
    protected static bool RunRealtimeUntil(Func<bool> done, float seconds)
    {
        UnityEngine.StandIn.Player.FixedStep = 0;
        try
        {
            for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds; System.Threading.Thread.Sleep(10))
            {
                UnityEngine.StandIn.Player.RunFrame();
                if (done()) return true;
            }
            return false;
        }
        finally { UnityEngine.StandIn.Player.FixedStep = 1f / kSecond; }
    }

    /// <summary>A tap on that button: it reacts only while it is on screen and interactable.</summary>
    protected static void Press(Component root, string path)
    {
        var button = Find<Button>(root, path);
        Assert.True(button.gameObject.activeInHierarchy && button.interactable, path + " cannot be tapped");
        button.onClick.Invoke();
    }

    /// <summary>A tap that turns that toggle on or off: it reacts only while it is on screen and interactable.</summary>
    protected static void Switch(Component root, string path, bool on)
    {
        var toggle = Find<Toggle>(root, path);
        Assert.True(toggle.gameObject.activeInHierarchy && toggle.interactable, path + " cannot be tapped");
        toggle.isOn = on;
    }

    /// <summary>A tap on the hub's tab of that page (CashShop, Fortress, Fight, Decks, Leaderboard).</summary>
    protected static void Tab(string page) => Switch(GameObject.Find("Tabs").transform, page, true);
}
