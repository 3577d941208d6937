/*
 * Keeps the results of one career run in a single shared instance that is created lazily: three
 * check flags, an elapsed timer and a lose reason. Reset puts all three back to their defaults
 * between runs. The setters and getters read and write the fields directly.
 */
using System;
using UnityEngine;

public class CareerModeStats
{
    private static CareerModeStats instance = null;
    public static CareerModeStats Instance
    {
        get
        {
            // The instance is created on first access and then reused for the rest of the session.
            if (instance == null)
            {
                instance = new CareerModeStats();
            }
            return instance;
        }
    }
    public bool[] Checks;
    public TimeSpan timer;
    public LoseReason Reason;
    public enum LoseReason
    {
        None,
        LostTarget,
        SuspectDetectedYou,
        StarsEnded,
        Busted,
    }

    public CareerModeStats()
    {
        Checks = new bool[3];
        timer = TimeSpan.FromSeconds(0);
    }

    public void Reset()
    {
        for (int i = 0; i < Checks.Length; i++)
        {
            Checks[i] = false;
        }
        timer = TimeSpan.FromSeconds(0);
        Reason = LoseReason.None;
    }

    /// <summary>
    /// The index must be 0, 1 or 2, because the array has three entries. Any other index throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void SetCheck(int index)
    {
        Checks[index] = true;
    }

    public bool GetStat(int index)
    {
        return Checks[index];
    }

    public void SetTimer(TimeSpan time)
    {
        timer = time;
    }

    public TimeSpan GetTimer()
    {
        return timer;
    }
}
