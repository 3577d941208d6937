/*
 * Formats a TimeSpan as signed minutes and two-digit seconds, for example -75 seconds becomes
 * "-1:15".
 */
using System;

using UnityEngine;

public static class ExtensionMethods
{
    public static string ToMinutesString(this TimeSpan time)
    {
        string str = string.Empty;

        if (time.Ticks < 0)
            str += "-";

        var posTime = time.Duration();
        // Only the Minutes component, which runs from 0 to 59, is printed.
        str += posTime.Minutes.ToString();

        if (posTime.Seconds >= 10)
            str += ":" + posTime.Seconds;
        else
            str += ":0" + posTime.Seconds;

        return str;
    }
}
