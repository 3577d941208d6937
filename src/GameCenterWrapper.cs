/*
 * Wraps Unity's Social API for sign-in and achievement reporting behind a lazily created
 * singleton. Login skips authentication when the local user is already authenticated; otherwise it
 * keeps the callback and lets OnLogin finish the flow. OnLogin records the first successful
 * sign-in in the user profile and saves it. It then re-reports every achievement that is claimed
 * but not yet marked as saved, and only after that calls the stored callback. GiveAchievement and
 * OnAchievement form the report-and-mark loop that this path reuses.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using System;

public class GameCenterWrapper
{

    private static GameCenterWrapper instance = null;
    System.Action<bool> loginCallback;

    GameCenterWrapper()
    {
    }

    public static GameCenterWrapper Instance
    {
        get
        {
            if (instance == null)
            {

                string packageName = Application.identifier;
                // Each leaderboard ID is the app identifier plus a suffix, e.g. com.a.b gives
                // com.a.b.endless_one_way. The IDs stay null until Instance is first read.
                leaderboard_endless_one_way = packageName + ".endless_one_way";
                leaderboard_endless_two_way = packageName + ".endless_two_way";
                leaderboard_time_trial_one_way = packageName + ".timetrial_one_way";
                leaderboard_time_trial_two_way = packageName + ".timetrial_two_way";
                instance = new GameCenterWrapper();
            }
            return instance;
        }
    }

    public static string leaderboard_endless_one_way { get; private set; }
    public static string leaderboard_endless_two_way { get; private set; }
    public static string leaderboard_time_trial_one_way { get; private set; }
    public static string leaderboard_time_trial_two_way { get; private set; }


    public bool IsLoggedIn
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    // LOGIN
    public void Login(System.Action<bool> loginCallback)
    {
        if (IsLoggedIn)
        {
            // When the user is already authenticated, the callback runs at once and is not stored.
            loginCallback.Invoke(true);
            return;
        }
        this.loginCallback = loginCallback;
        {
            Debug.LogFormat("Current Active Social Platform: {0}", Social.Active.ToString());
           
            Debug.Log("Logging into GameCenter");
            Social.localUser.Authenticate(OnLogin);
        }
    }

    public void GiveAchievement(Achievements.NotificationType type)
    {
        // The enum name is the achievement ID, and 100 means fully complete. The flag is set only
        // when the platform reports success, so failed reports are sent again on the next
        // successful login.
        Social.ReportProgress(type.ToString(), 100f, (success) => OnAchievement(type, success));

    }

    void OnAchievement(Achievements.NotificationType type, bool success)
    {
        if (success)
        {
            Achievements.Instance.data[type].SaveInGoogle = true;
            Achievements.Instance.Save();
        }
    }


    // private
    void OnLogin(bool success) {
        
        Debug.Log("GameCenter Callback called : "+success);
        if(success && !UserManager.Instance.userProfile.gameCenterSignedIn)
        {
            UserManager.Instance.userProfile.gameCenterSignedIn = true;
			UserManager.Instance.SaveToFile ();
        }
        if (success && Achievements.Instance.data.AchivementState != null)
        {
            foreach (var item in Achievements.Instance.data.AchivementState)
            {
                if (item.Value.Claimed && !item.Value.SaveInGoogle)
                    GiveAchievement(item.Key);
            }
        }
        loginCallback(success);
    }

}
