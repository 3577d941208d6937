/*
 * Static entry points for local notifications, sharing and native message dialogs. Scheduling a
 * notification first cancels any one with the same id.
 */
using UnityEngine;


public class iOSHelper {
#region Push Notification

	public static void ShowNotificationWithDelay(string title, string body, int notif_id, long delayInMiliseconds)
	{
        iOSHelper.CancelNotification(notif_id);
    }
	
	public static void CancelNotification(int notif_id)
	{
	}
#endregion
	

	public static void ShareText(string message) {
    }

	public static void ShareImage(string text, string imagePath) {
    }

	public static void NativeMessage(string title, string content, string ok = "ok")
	{
    }
}
