// Analytics: an event the game sends (IFortressAnalytics) gets the player's context and goes through IAnalytics to its
// one bound handler, GameSparksAnalyticsHandler, which sends it to the server as an AnalyticsRequest.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using Xunit;

public class AnalyticsTests : PlayerLoopTest
{
    [Fact]
    public void AnEventCarriesThePlayersContextToTheServer()
    {
        BootToFrontEnd();
        Resolve<IFortressAnalytics>().SendEvent("useHero", new Dictionary<string, object> { { "heroId", "card_ded_damien" } });
        IDictionary<string, object> sent = null;
        Assert.True(RunUntil(() => (sent = StandInServerLog.Requests.LastOrDefault(r => (string)r["@class"] == ".AnalyticsRequest")) != null, 2));
        Assert.Equal("useHero", sent["key"]);
        var data = (IDictionary<string, object>)sent["data"];
        Assert.Equal("US", data["country"]);
        Assert.Equal(Resolve<IPlayerLevelManager>().Level.Value + 1, Convert.ToInt32(data["playerLevel"]));
        Assert.Equal("card_ded_damien", data["heroId"]);
    }
}
