/*
 * Records when a game-mode session starts and, on Submit, reports its length in minutes as a
 * custom analytics event. The string constants are scene names that AnalyticsIntegration matches
 * against loaded levels to decide when sessions open and close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

  /// <summary>
  /// i created this class for analytics purpose ,for submit the time user playing on each session of games
  /// </summary>
public class ModeSession
{
    public const string MainMenu = "MainMenu";
    public const string WantedMode = "CareerWantedLevelSelector";
    public const string CopMode = "CareerCopLevelSelector";
    public const string ClassicGarage = "ClassicGarage";
    public const string CareerGarage = "CareerGarage";


    string gameModeName;

    DateTime StartTime;

    /// <summary>
    /// StartTime uses local time, and Submit subtracts from the same clock.
    /// </summary>
    public ModeSession(string modeName)
    {
        gameModeName = modeName;
        StartTime = DateTime.Now;
    }

    public string GameModeName
    {
        get { return gameModeName; }
    }

    /// <summary>
    /// Sessions of one minute or less are not reported: 90 seconds gives 1.5 and sends Wanted
    /// Session with TimePlayed 1.5, while 45 seconds gives 0.75 and sends nothing. When
    /// AnalyticsIntegration.Instance is null the event is skipped, but the log line still prints.
    /// </summary>
    public void Submit()
    {
        DateTime nowTime = DateTime.Now;
        float diff = (float)(nowTime - StartTime).TotalMinutes;
        if (diff > 1f)
        {
            if (AnalyticsIntegration.Instance != null)
            {
                AnalyticsIntegration.Instance.LogCustomEvent(GameModeName + " Session", new Dictionary<string, object>
                {
                    {"TimePlayed" , diff},
                });
            }

            Debug.Log(gameModeName + "Submitted");
        }
     }
}
