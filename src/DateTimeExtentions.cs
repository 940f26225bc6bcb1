/*
 * Converts between DateTime and millisecond counts since 1970-01-01, and formats spans as clock
 * text. The "now" helpers read UTC time.
 */
using System;

public static class DateTimeExtentions
{
    public static long UnixTotalMiliseconds(this DateTime date)
    {
        return (long)date.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
    }

    public static bool IsPassedUnix(this long miliseconds)
    {
        // Strictly later only: equal to now counts as not passed.
        return UnixTotalMiliseconds(DateTime.UtcNow) > miliseconds;
    }

    public static TimeSpan UtilTimeUnix(this long miliseconds)
    {
        // Time left until the timestamp; negative once it has passed.
        return TimeSpan.FromMilliseconds((double)(miliseconds - UnixTotalMiliseconds(DateTime.UtcNow)));
    }
    public static string ToFormatedString(this TimeSpan timeSpan)
    {
        // Days are dropped, so 1 day 2 h 3 min 4 s prints "02:03:04".
        return string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    public static DateTime FromUnixMilisecondsUtc(this long miliseconds)
    {
        return new DateTime(1970, 1, 1).Add(TimeSpan.FromMilliseconds(miliseconds));
    }

    public static DateTime FromUnixMiliseconds(this long miliseconds)
    {
        // The local offset is taken at the current moment, not at the converted date.
        return new DateTime(1970, 1, 1).Add(TimeSpan.FromMilliseconds(miliseconds)).Add(System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
    }
}
