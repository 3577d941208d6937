/*
 * Lazily created singleton that wraps Unity-to-Java calls into two Android bridge classes,
 * covering toasts, vibration, notifications, alarms, preferences, intents, sharing, background
 * downloads and permissions. The private constructor captures the current Unity activity and the
 * bridge classes once, and the Java calls then pass that activity as their first argument. Off
 * Android the constructor returns early and the fields stay null. Methods with a platform check
 * return a default there, while the unguarded ones expect an Android build.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
public class AndroidHelper
{
    AndroidJavaObject activity;
    AndroidJavaClass pluginClass;
    AndroidJavaClass bridgeClass;

    AndroidJavaClass googleClass;

    /// <summary>
    /// Returns before touching any Java class off Android, leaving activity and both bridge classes
    /// null.
    /// </summary>
    private AndroidHelper()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;
        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

        pluginClass = new AndroidJavaClass("com.zenvotor.androidhelpers.Bridge");
        bridgeClass = new AndroidJavaClass("com.zenvotor.androidbridge.Bridge");
    }
    static AndroidHelper instance = null;
    /// <summary>
    /// Built on the first read of Instance, so the Java lookups happen at whatever point that first
    /// read occurs.
    /// </summary>
    public static AndroidHelper Instance
    {
        get
        {
            if (instance == null) instance = new AndroidHelper();
            return instance;
        }
    }
    public AndroidJavaObject GetCurrentActivity()
    {
        return activity;
    }


    /// <summary>
    /// display toast maybe different padding or position from different devices (TOAST_GRAVITY in AndroidHelper java plugin)
    /// </summary>
    /// <param name="message">message to display</param>
    public void Toast(string message)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // The toast is posted through runOnUiThread because Android only shows toasts from the UI
        // thread.
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            pluginClass.CallStatic("Toast", activity, message);

        }));
    }
    public void Viberate()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // The string names the Java static method and must match the plugin's spelling exactly.
        pluginClass.CallStatic("Viberate", activity);
    }
    public void ShowNotification(string Title, string Message, int id = 1)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        pluginClass.CallStatic("ShowNotification", activity, Title, Message, id, null);
    }
    public void ShowNotificationWithDelay(string Title, string Message, string NotifTag, int id, long DelayMs)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        pluginClass.CallStatic("ShowNotificationDelayed", activity, Title, Message, NotifTag, id, DelayMs);
    }
    public void CancelDelayedNotif(string Title, string Message, int id)
    {

        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // The Java method name CancelDelaydNotif must match the plugin exactly as written.
        pluginClass.CallStatic("CancelDelaydNotif", activity, Title, Message, id);
    }

    public void StartAlarm(string Title, string Content)
    {

        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        pluginClass.CallStatic("StartAlarm", activity, Title, Content);
    }


    public bool IsAppInstalled(string Uri)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return false;
        }
        // Returns false off Android without asking the plugin.
        return pluginClass.CallStatic<bool>("appInstalledOrNot", activity, Uri);
    }
    public string GetCertificateCode()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return null;
        }
        // Returns null off Android.
        return pluginClass.CallStatic<string>("GetCertificate", activity);
    }

    public void RestartApp(int delay)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        pluginClass.CallStatic("Restart", activity, delay);
    }

    public int GetVersionCode()
    {
        return pluginClass.CallStatic<int>("GetVersionCode", activity);
    }

    public string GetPackageName()
    {
        return pluginClass.CallStatic<string>("GetPackageName", activity);
    }

    public string GetInternalDir()
    {
        return pluginClass.CallStatic<string>("GetInternalDir", activity);
    }
    public string GetExternalDir()
    {
        return pluginClass.CallStatic<string>("GetExternalDir", activity);
    }

    /// <summary>
    /// Short-circuits: the plugin is only asked when HttpWebRequestSender already reports a
    /// connection.
    /// </summary>
    public bool IsInternetAvailable()
    {
        if (!HttpWebRequestSender.IsInternetAvailable)
            return false;

        return pluginClass.CallStatic<bool>("IsInternetAvailable", activity);
    }
    public bool IsGooglePlayAvailable()
    {
        return false;
    }

    public void UpdateLastTimePlayed()
    {
        pluginClass.CallStatic("UpdateLastTimePlayed", activity);
    }


    /// <summary>
    /// The argument order changes on the way to Java: title, content, then subject.
    /// </summary>
    public void ShareText(string subject, string title, string content)
    {
        bridgeClass.CallStatic("shareText", activity, title, content, subject);
    }

    public void ShareImage(string path, string shareText)
    {
        pluginClass.CallStatic("ShareImage", activity, path, shareText);
    }

    public void PutIntPrefrences(string FileName, string key, int value)
    {
        pluginClass.CallStatic("PutIntPrefrences", activity, FileName, key, value);
    }
    public int ReadIntPrefrences(string FileName, string key)
    {
        return pluginClass.CallStatic<int>("ReadIntPrefrences", activity, FileName, key);
    }
    public void PutStringPrefrences(string FileName, string key, string value)
    {
        pluginClass.CallStatic("PutStringPrefrences", activity, FileName, key, value);
    }
    public string ReadStringPrefrences(string FileName, string key)
    {
        return pluginClass.CallStatic<string>("ReadStringPrefrences", activity, FileName, key);
    }

    public void ImplicitIntent(string Uri, string IntentAction, string extras)
    {
        pluginClass.CallStatic("ImplicitIntent", activity, Uri, IntentAction, extras);
    }
    /// <summary>
    /// The Java call takes Action before PackageName, the reverse of this signature; Action
    /// defaults to the standard VIEW intent action.
    /// </summary>
    public void ImplicitIntentByPackage(string Uri, string PackageName, string Action = "android.intent.action.VIEW")
    {
        pluginClass.CallStatic("ImplicitIntentByPackageName", activity, Uri, Action, PackageName);
    }

    /// <summary>
    /// The Java side takes id first, then url and filepath; both flags default to false.
    /// </summary>
    public void DownloadInBackground(string url, string filepath, string id, bool cacheService = false, bool silent = false)
    {
        pluginClass.CallStatic("DownloadInBackground", activity, id, url, filepath, cacheService, silent);
    }

    public float GetDownloadProgress(string id)
    {
        return pluginClass.CallStatic<float>("GetDownloadProgress", activity, id);
    }
    public void CancelDownload(string id)
    {
        pluginClass.CallStatic("CancelDownload", activity, id);
    }


    public bool HavePremission(string permission)
    {
        return pluginClass.CallStatic<bool>("HavePermission", activity, permission);
    }
    /// <summary>
    /// These wrappers fix the permission string to the Android WRITE_EXTERNAL_STORAGE or
    /// READ_PHONE_STATE name.
    /// </summary>
    public bool HaveStoragePermission()
    {
        return HavePremission("android.permission.WRITE_EXTERNAL_STORAGE");
    }
    public bool HaveReadPhonePermission()
    {
        return HavePremission("android.permission.READ_PHONE_STATE");
    }
    public void RequestPermission(string permission, string rationaleMessage, string Ok, string Cancel)
    {
        pluginClass.CallStatic("RequestPermission", activity, permission, rationaleMessage, Ok, Cancel);
    }
    public void RequestStoragePermission(string rationaleMessage, string Ok, string Cancel)
    {
        RequestPermission("android.permission.WRITE_EXTERNAL_STORAGE", rationaleMessage, Ok, Cancel);
    }
    public void RequestReadPhonePermission(string rationaleMessage, string Ok, string Cancel)
    {
        RequestPermission("android.permission.READ_PHONE_STATE", rationaleMessage, Ok, Cancel);
    }

    /// <summary>
    /// Reads the NotifTag string extra from the intent that started the activity; Android returns
    /// null when that extra is absent.
    /// </summary>
    public string GetNotificationTag()
    {
        AndroidJavaObject intent = activity.Call<AndroidJavaObject>("getIntent");
        return intent.Call<string>("getStringExtra", "NotifTag");
    }
}
