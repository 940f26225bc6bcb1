// The leaderboard page: inbox and news, contests, leagues, leaderboards and online status.
using System.Linq;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventsTests : FrontEndTest
{
    [Fact]
    public void TheInboxHasNoMessagesAndANewsEntryJumpsToItsPage()
    {
        BootNamed();
        Assert.NotNull(Sent("InboxManager_UpdateInbox"));
        Assert.Equal(0, Resolve<IInboxManager>().NewMessagesCount);
        Assert.Equal(new[] { 0L, 2L }, SentAll("InboxManager_GetMessages").Select(r => (long)r["messageType"]).OrderBy(t => t));
        Assert.Equal(0, Page("Inbox/Table").childCount);
        Assert.Equal(0, Page("Rewards/Table").childCount);

        Hub.GoToScreen4(true);
        var news = Page("News/Content").GetComponentInChildren<EventPanelController>();
        Assert.Equal("news_decks_title", Find<TextMeshProUGUI>(news, "Top/Title").text);
        Press(news, "Button");
        Assert.Equal(3, Hub.CurrentPage);
        Assert.True(RunUntil(() => Sent("AnalyticsManager_NewsClickedLog") != null, 1));
        Assert.Equal("news_decks", Sent("AnalyticsManager_NewsClickedLog")["eventId"]);
    }

    [Fact]
    public void WithNoEventFromTheServerTheContestPanelShowsNone()
    {
        BootNamed();
        Assert.NotNull(Sent("ContestManager_FindAvailableEvent"));
        Assert.True(Page("Contest/Cover").gameObject.activeSelf);
        Assert.Equal("event_not_ready", Text("Contest/Cover/Title"));
        Assert.False(Page("Contest/Info").gameObject.activeSelf);
        Assert.False(Page("News/Header").gameObject.activeSelf);
        Assert.Null(Sent("ContestManager_GetContestLeaderboard"));
    }

    [Fact]
    public void WithNoLeagueThePlayerIsNotInOne()
    {
        BootNamed();
        Assert.NotNull(Sent("LeaguesManager_GetLeagueData"));
        Assert.Null(Resolve<ILeagueManager>().CurrentLeague.Value);
        Assert.False(Resolve<ILeagueManager>().IsParticipating.Value);
        Assert.True(Page("League/Cover").gameObject.activeSelf);
        Assert.Equal("league_not_ready", Text("League/Cover/Title"));
        Assert.False(Page("League/Join").gameObject.activeSelf);
    }

    [Fact]
    public void LeaderboardsAreEmptyAndOnlineStatusIsAskedOnTheirPage()
    {
        BootNamed();
        Assert.Contains("Trophies_AllTimeRegion.region.US", Boards());
        Hub.GoToScreen4(true);
        Page("Board/World").GetComponent<Toggle>().isOn = true;
        Assert.True(RunUntil(() => Boards().Contains("Trophies_AllTime"), 1));
        Assert.Equal(0, Page("Board/Table").childCount);

        Assert.True(RunUntil(() => Sent("OnlineStatusManager_GetUsersOnlineStatus") != null, 5), "online status was not asked");
        Assert.Equal("{\"list\":[]}", Sent("OnlineStatusManager_GetUsersOnlineStatus")["usersIds"]);
    }

    static string[] Boards() => StandInServerLog.Requests.Where(r => (string)r["@class"] == ".LeaderboardDataRequest").Select(r => (string)r["leaderboardShortCode"]).ToArray();

    static Transform Page(string path) => GameObject.Find("Pages/Leaderboard").transform.Find(path);

    static string Text(string path) => Page(path).GetComponent<TextMeshProUGUI>().text;
}
