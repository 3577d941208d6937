/*
 * Registers the player for the chosen knockout league and runs the pre-race countdown. Awake posts
 * the player's name, league type, car, nickname and avatar. On a 200 reply, ShowTimer starts the
 * countdown from the server's "response" number, charges the league's entry fee and refreshes the
 * sibling KnockoutXpAndLevel labels. When the countdown ends, the KnockoutTree scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Object = UnityEngine.Object;

public class KnockoutLeagueCountdownMenu : MonoBehaviour
{
	private void Awake()
	{
		HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/makereadyuserknockout", "username=" + EncodeField(GameManager.Instance.UserName) +
																								 "&leaguetype=" + EncodeField(GameManager.Instance.KnockoutLeagueType) + "&carmodel=" + EncodeField(GameManager.Instance.UserFullCarName) +
																								 "&nickname=" + EncodeField(UserManager.Instance.userProfile.NickName) + "&avatar=" + EncodeField(UserManager.Instance.userProfile.Avatar),
			ShowTimer);
	}

	private static string EncodeField(string value)
	{
		// Escaping stops an "&" or "=" inside a value from splitting the form body, and a null
		// value is sent as empty.
		return Uri.EscapeDataString(value ?? "");
	}
	
	private void ShowTimer(HttpPostResponseData Data)
	{
		// Unity reports a destroyed component as null, so a reply that arrives after the scene has
		// changed is ignored.
		if (this == null)
		{
			return;
		}

		if (Data.StatusCode == 200)
		{
			print(Data.Response);
			var jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(Data.Response);

			CountdownAnimation.Instance.startNumber = int.Parse(jsonObject["response"]);
			CountdownAnimation.Instance.EndEvent = GotoNextScene;
			CountdownAnimation.Instance.Show();
			
			if (GameManager.Instance.KnockoutLeagueType == "1")
			{
				ScoreManager.Instance.ClassicCashWithdrawing(1000f);
			}
			else if(GameManager.Instance.KnockoutLeagueType == "2")
			{
				ScoreManager.Instance.ClassicCashWithdrawing(KnockoutLeagueSelectorMenu.LeagueType2Price);
			}
			else if(GameManager.Instance.KnockoutLeagueType == "3")
			{
				ScoreManager.Instance.ClassicCashWithdrawing(KnockoutLeagueSelectorMenu.LeagueType3Price);
			}
			
			GetComponent<KnockoutXpAndLevel>().UpdateLabels();
		}
	}

	private void GotoNextScene()
	{
		LevelChange.LoadLevelAsync("KnockoutTree", true);
	}

	public void BackButton()
	{
		Object.Instantiate(Resources.Load("Prefabs/ExitGameRoundUI"));
	}
}
