/*
 * Scene-resident hub that forwards each analytics call to a fixed set of IAnalytic back ends and
 * times play sessions per game mode. Awake publishes the component as Instance, builds the back
 * ends and registers the user name. Each public Log method rebuilds the back ends first if they
 * are still null, so calls that arrive before Awake still reach them. Level loads end the current
 * ModeSession, which reports its own duration back through LogCustomEvent, and open a new one for
 * mode scenes; quitting ends the last one.
 */
using System.Collections.Generic;
using UnityEngine;

#region Analytics!

public class AnalyticsIntegration : MonoBehaviour
{
    /// <summary>
    /// The last component to run Awake wins; ModeSession reads this and skips reporting while it is
    /// null.
    /// </summary>
    public static AnalyticsIntegration Instance { get; private set; }

    ModeSession currentSession = null;

    IAnalytic[] analytics;

    /// <summary>
    /// Order matters: Instance is set before SetupAnalytics so ModeSession can see it, and the back
    /// ends must exist before the username loop.
    /// </summary>
    void Awake()
    {
        Instance = this;

        // initializing all subclasses

        SetupAnalytics();

        // done something with username 
        foreach (var item in analytics)
        {
            item.LogUsername(GameManager.Instance.UserName);
        }

        LevelChange.OnLevelChanging += BeforeLoadingLevel;
    }
    /// <summary>
    /// Submits the open session so the time played in the last mode is reported on exit.
    /// </summary>
    public void OnApplicationQuit()
    {
        EndSession();
    }



    public static void SendAddMonetization(string AdvertiseName , decimal price , string CurrencyCode)
    {
        Debug.LogWarning("Add monetization analytics not works currently for Analytics");

    }

    /// <summary>
    /// Unity calls this after a scene loads; the scene name is taken from LevelChange rather than
    /// from the index.
    /// </summary>
    void OnLevelWasLoaded(int lvl)
    {
        ModeSessionJobsOnLevelLoad(LevelChange.loadedLevelName);
    }
    
    /// <summary>
    /// The event name is the mode prefix plus the wave number counted from one: wanted mode at
    /// CareerModeWaveIndex 2 gives Wanted_Complete3.
    /// </summary>
    public void ReportCareerProgress()
    {
        string EventName = "Cop_Completed";
        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {
            EventName = "Wanted_Complete";
        }
        EventName += (GameManager.Instance.CareerModeWaveIndex + 1);
        const string CompletedValue = "completed";

        LogCustomEvent(EventName, new Dictionary<string, object>()
        {
            {CompletedValue , true},
        });
    }

    public void LogScreenStartEvent(string screenName)
    {
        if (analytics == null)
            SetupAnalytics();
        foreach (var analyticter in analytics)
        {
           analyticter.LogScreenStart(screenName);
        }
    }
    public void LogScreenEndEvent(string screenName)
    {
        if (analytics == null)
            SetupAnalytics();
        foreach (var analyticter in analytics)
        {
            analyticter.LogScreenEnd(screenName);
        }
    }
    public void LogCustomEvent(string EventName , Dictionary<string,object> fields)
    {
        if(analytics == null)
        SetupAnalytics();

        // Back ends receive an empty dictionary instead of null.
        if (fields == null)
        {
            fields = new Dictionary<string, object>();
        }

        foreach (var analyticter in analytics)
        {
            analyticter.LogCustomEvent(EventName , fields);
        }
    }

    public void LogInGameBuy(string ItemName, string ItemType , float price , string currency , string username)
    {
        if (analytics == null)
            SetupAnalytics();
        foreach (var analyticter in analytics)
        {
            analyticter.LogInGameBuy(ItemName, ItemType, price, currency, username);
        }
    }
    public void LogPurchase(string itemId , decimal price , string currency , string username , string recieptData , string signature)
    {
        if (analytics == null)
        SetupAnalytics();

        foreach (var analyticter in analytics)
        {
            analyticter.LogPurchase(itemId, price, currency, username , recieptData , signature);
        }
    }

    /// <summary>
    /// Returns true for the ten ASCII digits and the period only; minus signs, commas and exponent
    /// letters return false.
    /// </summary>
    static bool IsDecimalRelated(char x)
    {
        switch (x)
        {
            case '0': return true;
            case '1': return true;
            case '2': return true;
            case '3': return true;
            case '4': return true;
            case '5': return true;
            case '6': return true;
            case '7': return true;
            case '8': return true;
            case '9': return true;
            case '.': return true;
        }
        return false;
    }

    void BeforeLoadingLevel()
    {
        if (LevelChange.loadedLevelName == "TestLevel")
        {

        }
    }

    /// <summary>
    /// Each case ends the previous session before opening the next one, so at most one session is
    /// open. MainMenu only ends it; CareerGarage and unlisted scenes leave the current session
    /// running.
    /// </summary>
    void ModeSessionJobsOnLevelLoad(string LoadedLevelName)
    {
        switch (LoadedLevelName)
        {
            case ModeSession.MainMenu:
                EndSession();

                break;
            case ModeSession.WantedMode:
                EndSession();
                currentSession = new ModeSession("Wanted");
                break;
            case ModeSession.CopMode:
                EndSession();
                currentSession = new ModeSession("Cop");
                break;
            case ModeSession.ClassicGarage:
                EndSession();
                // ClassicGarage serves two modes, so GameManager.gameMode decides the label:
                // Classic, otherwise Multiplayer.
                if (GameManager.Instance.gameMode == GameMode.Classic)
                {
                    currentSession = new ModeSession("Classic");
                }
                else
                {
                    currentSession = new ModeSession("Multiplayer");
                }
                break;
        }
    }
    /// <summary>
    /// Clearing the field after Submit stops a second call, such as a quit right after reaching
    /// MainMenu, from submitting the same session twice.
    /// </summary>
    void EndSession()
    {
        if (currentSession != null)
        {
            currentSession.Submit();
            currentSession = null;
        }
    }

    /// <summary>
    /// Replaces the whole array on each call; every Log method calls the three back ends in this
    /// order.
    /// </summary>
    void SetupAnalytics()
    {
        analytics = new IAnalytic[3]
        {
            new UnityAnalytic(),
            new AnswersAnalytic(),
            new AdjustAnalytics("YOUR_ADJUST_APP_TOKEN")
        };
    }
    public string[] GetHandledIds()
    {
        return null;
    }
}
#endregion
