/*
 * Counts down against the wall clock: closes the game once DateTime.Now passes endTime, spawns the
 * ending overlay in the last ten seconds when enabled, and shows the remaining seconds in the
 * inherited label.
 */
using UnityEngine;
using System;

public class EndGameOnSystemTime : EndGameOnTime 
{
    DateTime endTime;
    
    public void SetEndTimeFromNow(float Seconds)
    {
        // Until this is called endTime is DateTime.MinValue, so the first Update closes the game
        // at once.
        endTime = System.DateTime.Now.AddSeconds(Seconds);
    }

    void Update ()
    {
        if ( DateTime.Now > endTime && !ClosingGame)
		{
            ClosingGame = true;
            CloseGame();
		}
        if (HasEndingEffect && !IsEndingEffectActivated)
        {
            TimeSpan p = endTime - System.DateTime.Now;
            if (p.TotalSeconds < 10)
            {
                Instantiate(Resources.Load("Prefabs/EndingTimeUI"));
                IsEndingEffectActivated = true;
            }
        }
        UpdateLabel();
    }

    void UpdateLabel()
    {
        if (timeLabel)
        {
            timeLabel.text = string.Format("{0:00}", (endTime - System.DateTime.Now).TotalSeconds);
        }
    }
}
