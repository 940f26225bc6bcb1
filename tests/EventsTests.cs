// The leaderboard page: inbox and news, contests, leagues, leaderboards and online status.
// The stand-in server's data gives one info and two reward messages, an ended contest whose reward is one of them, a
// running contest, a league costing 50 gems and three ranked players (Assets/Resources/StandInServer).
using System.Linq;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Zenject.Identifier;

/// <summary>
/// Drives the Leaderboard page through the base class's taps and polls, and checks both what the
/// page shows and the requests the server log recorded. Each test boots its own named player, and
/// Dispose restores the network for the next test.
/// </summary>
public class EventsTests : FrontEndTest
{
    [Fact]
    public void AnInfoMessageIsReadAndARewardIsClaimedOnce()
    {
        // BootNamed ends with Settle, so the front end's first requests are already answered
        // before any tap here and a tap's request is not queued behind them.
        BootNamed();
        // Wraps the steps so the final check can fail the test if any exception or restart was
        // logged along the way.
        using (var log = new LogCapture())
        {
            Tab("Leaderboard");
            var inbox = Resolve<IInboxManager>();
            // Row waits up to two seconds for an active row and returns the first one, so the
            // texts below are read only after the inbox has filled.
            var info = Row<InfoMessageEntry>("Inbox/Table");
            Assert.Equal("Welcome to the Arena!", Find<TextMeshProUGUI>(info, "Title").text);
            Assert.Equal("Thanks for playing. News and gifts will arrive here.", Find<TextMeshProUGUI>(info, "Description").text);
            Assert.Equal(1, inbox.NewInfoMessagesCount);
            Press(info, "Mark");
            // The count drops only after the server answers the mark request, so it is polled
            // rather than checked right after the press.
            Assert.True(RunUntil(() => inbox.NewInfoMessagesCount == 0, 2), "the info message was not marked read");
            // Request values are compared as objects, so the expected 2 is written as a long; an
            // int 2 would not equal a boxed long.
            Assert.Equal(2L, Sent("InboxManager_MarkViewedMessages")["messageType"]);

            // The balance is read before the claim so the check below asks for exactly 100 more,
            // whatever the starting amount.
            var gems = Resolve<ICurrencyManager>().HardCurrency.Value;
            var reward = Row<EventMessageEntry>("Rewards/Table");
            Assert.Equal("100", Find<TextMeshProUGUI>(reward, "Gems").text);
            Press(reward, "Claim");
            // Press asserts the button is still shown and interactable, so this second tap really
            // lands; the balance check then shows that only one claim was paid.
            Press(reward, "Claim");
            Assert.Equal(gems + 100, Resolve<ICurrencyManager>().HardCurrency.Value);
            // The row leaves only after the server's answer, hence the poll.
            Assert.True(RunUntil(() => Rows<EventMessageEntry>("Rewards/Table").All(r => r.Message.Id != "message_gift"), 2), "the claimed message stayed");
            // Assert.All also passes on an empty sequence, so this checks that every ObtainReward
            // request named the gift, not that one was sent.
            Assert.All(SentAll("InboxManager_ObtainReward"), r => Assert.Equal("message_gift", r["messageId"]));
            Assert.True(RunUntil(() => inbox.NewMessagesCount == 0, 2), "the inbox still counts a new message");
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void ANewsEntryJumpsToItsPage()
    {
        BootNamed();
        Tab("Leaderboard");
        var news = Page("News/Content").GetComponentInChildren<EventPanelController>();
        Assert.Equal("Build Your Deck", Find<TextMeshProUGUI>(news, "Top/Title").text);
        Press(news, "Button");
        // Checked right after the press, so the jump to page 3 happens synchronously.
        Assert.Equal(3, Hub.CurrentPage);
        // The analytics request goes out later; Sent returns the last matching request or null, so
        // it is polled until one exists.
        Assert.True(RunUntil(() => Sent("AnalyticsManager_NewsClickedLog") != null, 1));
        Assert.Equal("news_decks", Sent("AnalyticsManager_NewsClickedLog")["eventId"]);
    }

    [Fact]
    public void TheEndedContestsRewardIsClaimedOnceAndTheRunningContestJoined()
    {
        BootNamed();
        using (var log = new LogCapture())
        {
            Tab("Leaderboard");
            var gems = Resolve<ICurrencyManager>().HardCurrency.Value;
            // The ended contest's panel turns on only once the contest data has arrived.
            Assert.True(RunUntil(() => Page("Contest/Ended").gameObject.activeSelf, 2), "the ended contest is not shown");
            Press(Page("Contest"), "Ended/Claim");
            var claim = Shown<ContestClaimRewardsPopupController>(Menus);
            Press(claim, "Contents/Claim");
            // The claim button goes non-interactable as soon as it is pressed, which is what keeps
            // a second tap from claiming again.
            Assert.False(Find<Button>(claim, "Contents/Claim").interactable); // a second tap does not claim again
            // Idle means the popup has fully popped, and the hidden panel shows the claim was
            // handled.
            Assert.True(RunUntil(() => Idle(Menus) && !Page("Contest/Ended").gameObject.activeSelf, 2), "the claimed contest stayed");
            Assert.Equal(gems + 20, Resolve<ICurrencyManager>().HardCurrency.Value);
            // The contest's reward is paid through the inbox's ObtainReward with the contest id as
            // message id, and it must not also appear among the reward rows.
            Assert.All(SentAll("InboxManager_ObtainReward"), r => Assert.Equal("contest_last_weekend", r["messageId"]));
            Assert.DoesNotContain(Rows<EventMessageEntry>("Rewards/Table"), r => r.Message.Id == "contest_last_weekend");

            Assert.Equal("Weekend Contest", Text("News/Body/Contest/Title"));
            Assert.Equal("Weekend Contest", Text("Contest/Name"));
            Assert.False(Page("Contest/Cover").gameObject.activeSelf);
            Press(Page("News"), "Body/Contest/Join");
            // The join button hides once participation is confirmed.
            Assert.True(RunUntil(() => !Page("News/Body/Contest/Join").gameObject.activeSelf, 2), "the join button stayed");
            Assert.Equal("contest_weekend", Sent("ContestManager_StartParticipatingInEvent")["eventId"]);
            // Rankings load only after joining; three rows match the three ranked players in the
            // server's data.
            Assert.True(RunUntil(() => Rows<LeaderboardEntryPanel>("Contest/Table").Length == 3, 2), "no contest rankings");

            Press(Page("Contest"), "Info");
            var details = Shown<ContestClaimRewardsPopupController>(Menus);
            // The details reuse the claim popup; each entry's Range text is compared in child
            // order.
            Assert.Equal(new[] { "1", "2 ~ 10" }, details.GetComponentsInChildren<ContestRewardEntry>().Select(e => Find<TextMeshProUGUI>(e, "Range").text));
            Press(details, "Contents/Close");
            Assert.True(RunUntil(() => Idle(Menus), 2), "the details did not close");
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void TheContestRankingsStayWhenAnotherRewardIsClaimed()
    {
        BootNamed();
        using (var log = new LogCapture())
        {
            Tab("Leaderboard");
            // Rankings are loaded first so the test can show that claiming another reward does not
            // clear them.
            Assert.True(RunUntil(() => Rows<LeaderboardEntryPanel>("Contest/Table").Length == 3, 2), "no contest rankings");
            Press(Rows<EventMessageEntry>("Rewards/Table").Single(r => r.Message.Id == "message_gift"), "Claim");
            Assert.True(RunUntil(() => Rows<EventMessageEntry>("Rewards/Table").All(r => r.Message.Id != "message_gift"), 2), "the claimed message stayed");
            // Lets any requests the claim set off be answered before the panels are checked.
            Settle();
            Assert.True(Page("Contest/Ended").gameObject.activeSelf);
            Assert.Equal(3, Rows<LeaderboardEntryPanel>("Contest/Table").Length);
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void TheLeagueIsJoinedWithItsPriceAndItsBattleSearched()
    {
        BootNamed();
        using (var log = new LogCapture())
        {
            Tab("Leaderboard");
            Assert.Equal("Bronze League", Text("League/Name"));
            // The join button becomes interactable only after the league data loads.
            Assert.True(RunUntil(() => Page("League/Join").GetComponent<Button>().interactable, 2), "the league button stayed off");
            Assert.True(Resolve<ICurrencyManager>().HardCurrency.Value < 50);
            Press(Page("League"), "Join");
            // The refusal is local: no start request is sent and the hub stays on page 0.
            Assert.Equal("You don't have enough gems.", Message(Shown<InfoController>(Popups)));
            Assert.Null(Sent("LeaguesManager_StartParticipatingInLeague"));
            Assert.Equal(0, Hub.CurrentPage);
            // A tap anywhere dismisses the info popup; the wait is for the popup stack to empty.
            Player.Tap(Vector2.zero);
            Assert.True(RunUntil(() => Idle(Popups), 5));

            Press(Row<EventMessageEntry>("Rewards/Table"), "Claim");
            // The gift's gems are credited as soon as it is pressed, so this balance already
            // includes them and the check below isolates the 50-gem price.
            var gems = Resolve<ICurrencyManager>().HardCurrency.Value;
            Tab("Leaderboard");
            Press(Page("League"), "Join");
            Assert.True(RunUntil(() => Resolve<ILeagueManager>().IsParticipating.Value, 2), "the league was not joined");
            Assert.Equal(gems - 50, Resolve<ICurrencyManager>().HardCurrency.Value);
            // Once joined, the label reads BATTLE and the same Join button starts a league battle.
            Assert.Equal("BATTLE", Text("League/Price"));

            Press(Page("League"), "Join");
            // Only waits for the battle intro; the controller itself is not needed.
            Shown<BattleIntroController>(Menus);
            Assert.True(Resolve<CurrentMatchParameters>().IsPlayerInLeague);
            Assert.Equal(DecksManagersType.Leagues, Resolve<IDecksManagerExchanger>().CurrentManagerType);
            // Matchmaking returns the short code of the last matchmaking request, or null until
            // one is sent.
            Assert.True(RunUntil(() => Matchmaking() == "spectator_league_battle", 5), "no league match was searched");
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void ALeagueSearchThatFindsNoOneFallsBackToAnAiMatchWithThePlayersOwnWeapon()
    {
        BootNamed();
        Tab("Decks");
        // Equips the axe first so the fallback match's hero can be checked for that weapon.
        Press(Weapon(OpenWeapons(), "card_ded_axe"), "Use");
        Assert.True(RunUntil(() => Idle(Menus), 5), "the weapon menu did not close");
        // The gift's 100 gems cover the league's 50-gem price.
        ClaimGift();
        Tab("Leaderboard");
        Press(Page("League"), "Join");
        Assert.True(RunUntil(() => Resolve<ILeagueManager>().IsParticipating.Value, 2), "the league was not joined");

        using (var log = new LogCapture())
        {
            // The league's search finds no one, and a player of few medals gets an AI match instead.
            Press(Page("League"), "Join");
            // Hub turns null once the front end's state is gone, and a ticking match timer marks a
            // started battle; 30 seconds allows for the empty search and the fallback.
            Assert.True(RunUntil(() => Hub == null && Resolve<IInstanceProvider>().Get<IMatchTimer>()?.TimeElapsed > 0 && Idle(Menus), 30), "the match did not start");
            Wait(1);
            var instances = Resolve<IInstanceProvider>();
            // The local team's hero is cast to Hero to read its first weapon card.
            var hero = (Hero)instances.Get<IBattleState>().HeroForTeam(instances.Get<IBattleGameState>().LocalTeam);
            Assert.Equal("card_ded_axe", hero.CardIdForIndex(CardType.Weapon, 0));
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void TheLeagueRankingsShowEachPlayerOnce()
    {
        BootNamed();
        Tab("Leaderboard");
        Assert.True(RunUntil(() => Rows<LeaderboardEntryPanel>("League/Table").Length > 0, 5), "no league rankings");
        // Waiting after the first rows appear lets a late or repeated answer land, so a doubled
        // player would show in the comparison.
        Wait(2);
        Assert.Equal(new[] { "1. Kestrel", "2. Moss", "3. Juniper" }, Rows<LeaderboardEntryPanel>("League/Table").Select(r => Find<TextMeshProUGUI>(r, "Entry").text));
    }

    [Fact]
    public void TheRankingsShowEachPlayersOnlineStatus()
    {
        BootNamed();
        using (var log = new LogCapture())
        {
            Tab("Leaderboard");
            // Setting isOn directly skips Switch's check that the toggle is interactable.
            Page("Board/World").GetComponent<Toggle>().isOn = true;
            // Boards lists the short codes of every leaderboard request, so this shows the World
            // tab asked for the all-time trophy board.
            Assert.True(RunUntil(() => Boards().Contains("Trophies_AllTime"), 1));
            Assert.True(RunUntil(() => Rows<LeaderboardEntryPanel>("Board/Table").Length == 3, 5), "no rankings");
            var rows = Rows<LeaderboardEntryPanel>("Board/Table");
            // The second row is the player in battle, so its Spectate button turning interactable
            // shows the statuses have arrived.
            Assert.True(RunUntil(() => Find<Button>(rows[1], "Spectate").interactable, 5), "no status shown");
            // The ids are sent as one string, so the test checks that the string holds that id.
            Assert.Contains(SentAll("OnlineStatusManager_GetUsersOnlineStatus"), r => ((string)r["usersIds"]).Contains("3bac4fd161bb59fa942650a2"));
            Assert.Equal(new[] { "1. Kestrel", "2. Moss", "3. Juniper" }, rows.Select(r => Find<TextMeshProUGUI>(r, "Entry").text));
            Assert.Equal("1520", Find<TextMeshProUGUI>(rows[0], "Score").text);
            // Each Status holds one active child, whose name is the status shown.
            Assert.Equal(new[] { "Online", "InBattle", "Offline" }, rows.Select(r => Find<Transform>(r, "Status").Cast<Transform>().Single(s => s.gameObject.activeSelf).name));
            Assert.False(log.Has("Exception") || log.Has("RESTART"));
        }
    }

    [Fact]
    public void ATabChosenWhileTheLastTabsRankingsLoadShowsOnlyItsOwnRows()
    {
        BootNamed();
        Tab("Leaderboard");
        Assert.True(RunUntil(() => Rows<LeaderboardEntryPanel>("Board/Table").Length == 3, 5), "no rankings");
        // Each pair is a tab whose answer is held back, then a tab chosen while that answer is
        // pending.
        foreach (var (first, then) in new[] { ("World", "Region"), ("Player", "World") })
        {
            // With this tab off, the later switch back to it is a real change that sends a new
            // request.
            Switch(Page("Board"), then, false);
            Player.InternetReachability = NetworkReachability.NotReachable; // a slow network holds the answers back
            Switch(Page("Board"), first, true);
            Wait(0.5f);
            Switch(Page("Board"), then, true);
            Wait(0.5f);
            // Restoring the network releases both answers; a mix of them would show as more than
            // three rows.
            Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Wait(1);
            Assert.Equal(new[] { "1. Kestrel", "2. Moss", "3. Juniper" }, Rows<LeaderboardEntryPanel>("Board/Table").Select(r => Find<TextMeshProUGUI>(r, "Entry").text));
        }
    }

    public override void Dispose()
    {
        // Turns the network back on even when a test failed while it was off, so the next test
        // starts connected.
        Player.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        base.Dispose();
    }

    [Fact]
    public void TheStaticEventsRestartOnceIntoTheShowcaseContest()
    {
        BootNamed();
        using (var log = new LogCapture())
        {
            // The console command reloads the front end; the test waits for its scene to load
            // again.
            SmartConsole.ExecuteLine("events_static");
            Assert.True(RunUntil(() => log.Has("LoadScene: FrontendGameStateScene"), 60), "the front end did not come back");
        }
        // A fresh capture counts only what the reloaded front end logs, so a second restart fails
        // the test.
        using (var log = new LogCapture())
        {
            Wait(3);
            Assert.False(log.Has("RESTART") || log.Has("Exception"));
        }
        Assert.Equal("Helvia Is Calling!", Text("News/Body/Contest/Title"));
        Assert.True(Page("News/Body/Contest/Details").gameObject.activeSelf);
    }

    static string[] Boards() => StandInServerLog.Requests.Where(r => (string)r["@class"] == ".LeaderboardDataRequest").Select(r => (string)r["leaderboardShortCode"]).ToArray();

    static string Matchmaking() => StandInServerLog.Requests.Where(r => (string)r["@class"] == ".MatchmakingRequest").Select(r => (string)r["matchShortCode"]).LastOrDefault();

    /// <summary>
    /// Paths are relative to the Leaderboard page; Transform.Find returns null for a missing path.
    /// </summary>
    static Transform Page(string path) => GameObject.Find("Pages/Leaderboard").transform.Find(path);

    static string Text(string path) => Page(path).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Inactive rows are left out, so the counts reflect only rows on screen.
    /// </summary>
    static T[] Rows<T>(string table) where T : Component => Page(table).GetComponentsInChildren<T>().Where(r => r.gameObject.activeInHierarchy).ToArray();

    static T Row<T>(string table) where T : Component
    {
        // Fails with the table's path instead of returning nothing when no row appears within two
        // seconds.
        Assert.True(RunUntil(() => Rows<T>(table).Length > 0, 2), "no row in " + table);
        return Rows<T>(table)[0];
    }
}
