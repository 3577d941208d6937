/*
 * Shows a rate-the-game button that removes itself. On Start it is destroyed if the profile is
 * marked as rated or when RandomHelper.Probability(0.5f) returns true. A click opens the rating
 * view, marks the profile as rated, saves it and destroys the button.
 */
using UnityEngine;

public class RateUsButton : MonoBehaviour
{
	private void Start()
	{
		if (UserManager.Instance.userProfile.ratedGame || RandomHelper.Probability(0.5f))
		{
			Object.Destroy(base.gameObject);
		}
	}

	private void OnClick()
	{
		RateApp();
		UserManager.Instance.userProfile.ratedGame = true;
		// The profile is saved to file only, not sent to the server.
		UserManager.Instance.SaveToFile(sendToServer: false);
		Object.Destroy(base.gameObject);
	}

	public static void RateApp()
	{
		// The bundle identifier is only a default, and AndroidHelper's package name replaces it
		// when that call succeeds.
		string packageName = Application.identifier;
		try
		{
			packageName = AndroidHelper.Instance.GetPackageName();
			// Builds an android.intent.action.VIEW intent on a parsed Uri and starts it from
			// Unity's current activity. Any exception in these Java calls is caught and dropped,
			// so RateApp returns normally.
			AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("android.net.Uri");
			object[] args = new object[1]
			{
				string.Format(string.Empty, packageName)
			};
			AndroidJavaObject androidJavaObject2 = androidJavaClass2.CallStatic<AndroidJavaObject>("parse", args);
			AndroidJavaObject androidJavaObject3 = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW", androidJavaObject2);
			androidJavaObject.Call("startActivity", androidJavaObject3);
		}
		catch
		{
		}
	}
}
