/*
 * Extension methods that compare a league's start and stop timestamps, in milliseconds, against
 * the server clock. They report whether the league has started or ended, counting the exact
 * boundary moment as reached, and how long remains until each.
 */
using System;

public static class LeaguesDataExtentions
{
    public static bool IsEnded(this LeaguesData data)
    {
        return data.LeagueStopTime - ServerTimeManager.TimeStampInMillis <= 0;
    }

    public static bool IsStarted(this LeaguesData data)
    {
        return data.LeagueStartTime - ServerTimeManager.TimeStampInMillis <= 0;
    }

    public static TimeSpan TillStart(this LeaguesData data)
    {
        // The millisecond difference is divided by 1000 as a float to get seconds, so a time
        // already passed gives a negative span; for example, a start 1500 ms ago gives -1.5
        // seconds.
        return TimeSpan.FromSeconds((data.LeagueStartTime - ServerTimeManager.TimeStampInMillis)/1000f);
    }

    public static TimeSpan TillEnd(this LeaguesData data)
    {
        return TimeSpan.FromSeconds((data.LeagueStopTime - ServerTimeManager.TimeStampInMillis) / 1000f);
    }
}
