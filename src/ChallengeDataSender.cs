/*
 * Ends a challenge run: pauses the game, shows the end UI with the total score, saves the score as
 * unsubmitted in ChallengeRecordsRecovery, then posts it to the server. Only a 200 response whose
 * JSON has ok equal to 1 deletes the saved record. Every other outcome reports false through
 * OnSubmittingEnd, and RetrySending resends the same Score.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDataSender : MonoBehaviour
{
    public System.Action<bool> OnSubmittingEnd = (a) => { };
    public ChallengeEndUI EndUI;

	safeFloat Score;
	public void SendData()
	{
		GameManager.Instance.Pause();
        MenuManager.Instance.Show("ChallengeEndUI");

        // Read before SaveAndResetClassicParams runs below.
        Score = ScoreManager.Instance.currentClassicStat.TotalScore;
		EndUI.SetRecord((float)Score);
		ScoreManager.Instance.SaveAndResetClassicParams();

		ChallengeRecordsRecovery.Instance.AddRecord(GameManager.Instance.ChallengeId, (float)Score);

		SendRequest();
	}
	public void RetrySending()
	{
		SendRequest();
	}
	private void SendRequest()
    {
		HttpWebRequestSender.Instance.SendPostRequest("Matchrecords/submitrecord", string.Format("match_id={0}&record={1}&nickName={2}", GameManager.Instance.ChallengeId, Score, Uri.EscapeDataString(UserManager.Instance.userProfile.NickName ?? "")),
			OnRequestResponse, true, true, HttpWebRequestSender.DefaultTimeOut);
	}
	private void OnRequestResponse(HttpPostResponseData response)
	{
		if (response.StatusCode == 200)
		{
			var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Response);
			if (data.ContainsKey("ok") && data["ok"].ToLower() == "1")
			{
				ChallengeRecordsRecovery.Instance.DeleteRecord(GameManager.Instance.ChallengeId);
				OnSubmittingEnd(true);
			}
			else
			{
				OnSubmittingEnd(false);
			}
		}
		else
		{
			OnSubmittingEnd(false);
		}
	}
}
