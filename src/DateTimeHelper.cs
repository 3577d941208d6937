/*
 * Converts between DateTime values and whole seconds since the Unix epoch.
 */
using System;
public static class DateTimeHelper
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The cast truncates toward zero, so 90.9 seconds after the epoch gives 90; the subtraction
    /// ignores Kind, so a local time is treated as if it were UTC.
    /// </summary>
    public static long Timestamp(this DateTime dateTime)
    {
        return (long)(dateTime - Epoch).TotalSeconds;
    }

    /// <summary>
    /// The result has UTC kind; an input of 90 gives 90 seconds past the epoch.
    /// </summary>
    public static DateTime FromTimestamp(long timeStamp)
    {
        DateTime d = Epoch;
        d = d.Add(TimeSpan.FromSeconds(timeStamp));
        return d;
    }
}
