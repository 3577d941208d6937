/*
 * Asks the server at startup whether the user has an account, keeping SplashController.LockLevel
 * raised until the reply arrives. IsValidated becomes true once a 200 reply parses, and HasAccount
 * becomes true only when fileExist is the string True.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class CheckForHasAccount : MonoBehaviour
{
	public static bool HasAccount { get; private set; }
	public static bool IsValidated { get; private set; }
	private void Start()
	{
		SplashController.LockLevel++;
		HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/hasAccount", "hasData=1", ParsHasAccount, true, true, HttpWebRequestSender.DefaultTimeOut);
	}

	private void ParsHasAccount(HttpPostResponseData data)
	{
		if (data.StatusCode == 200)
		{
			try
			{
				Dictionary<string, string> datas = JsonConvert.DeserializeObject<Dictionary<string, string>>(data.Response);
				IsValidated = true;
				if (datas["fileExist"] == "True")
				{
					HasAccount = true;
				}
			}
			catch
			{
				Debug.LogError("Can not parse: '" + data.Response + "' in CheckForHasAccount");
			}
		}
		// Released on every reply, whether it succeeded or not.
		SplashController.LockLevel--;
	}
}
