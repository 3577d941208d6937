// Stand-in for the device helper plug-ins (com.zenvotor.androidhelpers.Bridge, com.zenvotor.androidbridge.Bridge): permissions granted (unless a test refuses one), toasts and notifications written to the log.
using System.Collections.Generic;
using System.IO;
using android.content;
using UnityEngine;

namespace com.zenvotor.androidhelpers
{
    public static class Bridge
    {
        static readonly Dictionary<string, float> downloads = new Dictionary<string, float>();
        static readonly Dictionary<string, object> preferences = new Dictionary<string, object>();

        public static void Toast(Context context, string message) { Debug.Log("Toast: " + message); }

        public static void Viberate(Context context) { Debug.Log("Vibrate"); }

        public static void ShowNotification(Context context, string title, string message, int id, string tag)
        {
            Debug.Log("Notification " + id + ": " + title + " | " + message);
        }

        public static void ShowNotificationDelayed(Context context, string title, string message, string tag, int id, long delayMs)
        {
            Debug.Log("Notification " + id + " (" + tag + ") in " + delayMs + " ms: " + title + " | " + message);
        }

        public static void CancelDelaydNotif(Context context, string title, string message, int id)
        {
            Debug.Log("Notification " + id + " cancelled");
        }

        public static void StartAlarm(Context context, string title, string content)
        {
            Debug.Log("Alarm: " + title + " | " + content);
        }

        // No other app is installed on this device.
        public static bool appInstalledOrNot(Context context, string uri) { return false; }

        // The build here is not signed.
        public static string GetCertificate(Context context) { return null; }

        public static void Restart(Context context, int delay) { Debug.Log("Restart requested in " + delay + " ms"); }

        public static int GetVersionCode(Context context)
        {
            return context.getPackageManager().getPackageInfo(context.getPackageName(), 0).versionCode;
        }

        public static string GetPackageName(Context context) { return context.getPackageName(); }

        public static string GetInternalDir(Context context)
        {
            return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "internal")).FullName;
        }

        public static string GetExternalDir(Context context) { return Application.persistentDataPath; }

        public static bool IsInternetAvailable(Context context) { return true; }

        public static void UpdateLastTimePlayed(Context context) { }

        public static void ShareImage(Context context, string path, string shareText) { Debug.Log("Share image: " + path + " | " + shareText); }

        public static void PutIntPrefrences(Context context, string fileName, string key, int value) { preferences[fileName + "/" + key] = value; }
        public static int ReadIntPrefrences(Context context, string fileName, string key)
        {
            object v;
            return preferences.TryGetValue(fileName + "/" + key, out v) && v is int ? (int)v : 0;
        }
        public static void PutStringPrefrences(Context context, string fileName, string key, string value) { preferences[fileName + "/" + key] = value; }
        public static string ReadStringPrefrences(Context context, string fileName, string key)
        {
            object v;
            return preferences.TryGetValue(fileName + "/" + key, out v) ? v as string : null;
        }

        public static void ImplicitIntent(Context context, string uri, string action, string extras)
        {
            Debug.Log("Intent " + action + ": " + uri + " " + extras);
        }

        public static void ImplicitIntentByPackageName(Context context, string uri, string action, string packageName)
        {
            Debug.Log("Intent " + action + " to " + packageName + ": " + uri);
        }

        // The download manager queues the file; nothing is fetched here, so it stays at 0.
        public static void DownloadInBackground(Context context, string id, string url, string filePath, bool cacheService, bool silent)
        {
            Debug.Log("Download " + id + " queued: " + url);
            downloads[id] = 0f;
        }
        public static float GetDownloadProgress(Context context, string id)
        {
            float p;
            return downloads.TryGetValue(id, out p) ? p : 0f;
        }
        public static void CancelDownload(Context context, string id) { downloads.Remove(id); }

        // Every permission is granted on this device, but those the user refused (only tests set them).
        public static readonly HashSet<string> Refused = new HashSet<string>();

        public static bool HavePermission(Context context, string permission) { return !Refused.Contains(permission); }

        // The system dialog: its answer is the one the user gave before (Refused).
        public static void RequestPermission(Context context, string permission, string rationaleMessage, string ok, string cancel)
        {
            Debug.Log("Permission " + permission + " asked (" + rationaleMessage + "): " + (Refused.Contains(permission) ? "refused" : "granted"));
        }
    }
}

namespace com.zenvotor.androidbridge
{
    public static class Bridge
    {
        public static void shareText(Context context, string title, string content, string subject)
        {
            Debug.Log("Share: " + subject + " | " + title + " | " + content);
        }
    }
}
