/*
 * Opens the game's social pages. Each public method first asks AndroidHelper to fire a VIEW intent
 * aimed at the named app package. If that throws for any reason, the bare catch falls back to
 * Application.OpenURL with a web address for the same account.
 */
using Newtonsoft.Json;
using UnityEngine;

public class FreeProfits : MonoBehaviour {
    const string InstaUserName = "shadowracergame";
    const string FacebookName = "shadowracergame";
    const string TelegramChannelName = "shadowracer";
    public const string TwitterLink = "https://twitter.com/LanraFen";

    public void LikeInsta ()
    {
        try
        {
            // The in-app address uses an /_u/ path, while the browser fallback uses the plain
            // profile path, so the two addresses differ.
            AndroidHelper.Instance.ImplicitIntentByPackage($"http://instagram.com/_u/{InstaUserName}", "com.instagram.android",
               "android.intent.action.VIEW");
        }catch
        {
            Application.OpenURL($"http://instagram.com/{InstaUserName}");
        }
        
    }

    public void LikeFacebook ()
    {
        try
        {
            AndroidHelper.Instance.ImplicitIntentByPackage($"fb://page/{FacebookName}", "com.facebook.katana",
               "android.intent.action.VIEW");
        }
        catch
        {
            Application.OpenURL($"https://www.facebook.com/{FacebookName}");
        }
    }

    public void FollowTelegram ()
    {
        try
        {
            AndroidHelper.Instance.ImplicitIntentByPackage($"http://telegram.me/{TelegramChannelName}", "org.telegram.messenger",
                "android.intent.action.VIEW");
        }
        catch
        {
            Application.OpenURL($"http://telegram.me/{TelegramChannelName}");
        }
    }

    public void FollowTwitter ()
    {
        
    }
}
