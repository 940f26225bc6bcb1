// Job 42, analytics: an event the game sends (IFortressAnalytics) gets the player's context and goes through
// IAnalytics to its one bound handler, GameSparksAnalyticsHandler, which sends an AnalyticsRequest without a callback:
// the stand-in server keeps nothing of it, so what can be seen is the event the handlers were given.
using System.Collections.Generic;
using Xunit;

public class AnalyticsTests : PlayerLoopTest
{
    [Fact]
    public void AnEventCarriesThePlayersContextToTheHandlers()
    {
        BootToFrontEnd();
        var data = new Dictionary<string, object> { { "heroId", "card_ded_damien" } };
        Resolve<IFortressAnalytics>().SendEvent("useHero", data); // a handler's failure would throw here
        Assert.Equal("US", data["country"]);
        Assert.Equal(Resolve<IPlayerLevelManager>().Level.Value + 1, data["playerLevel"]);
        Assert.Equal("card_ded_damien", data["heroId"]);
    }
}
