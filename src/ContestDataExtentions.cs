using System;

/// <summary>
/// Contest times are milliseconds since the epoch, as league times are.
/// </summary>
public static class ContestDataExtentions
{
    public static bool IsEnded(this ContestData data)
    {
        return data.EndTime - ServerTimeManager.TimeStampInMillis <= 0;
    }

    public static bool IsStarted(this ContestData data)
    {
        return data.StartTime - ServerTimeManager.TimeStampInMillis <= 0;
    }

    public static TimeSpan TillStart(this ContestData data)
    {
        return TimeSpan.FromMilliseconds(data.StartTime - ServerTimeManager.TimeStampInMillis);
    }

    public static TimeSpan TillEnd(this ContestData data)
    {
        return TimeSpan.FromMilliseconds(data.EndTime - ServerTimeManager.TimeStampInMillis);
    }
}
