/*
 * Shows an ad panel. OnWinnerWasParsOnline runs only for users who have ads enabled and are not on
 * ParsOnline themselves; it posts the store name to the ads endpoint. OnResp parses the reply as a
 * string dictionary. If "path" and "link" are present, "path" is not empty and a roll against
 * "probability" passes, it keeps the link, downloads the image and shows the panel sized to the
 * image. OnAdClick opens the link when there is one, then closes the panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;


public class ParsOnlineDialogAgent
{
	public GameObject rootObject;
	public UITexture texture;
	string link;
	void Start ()
	{
		if (GameManager.Instance.RealtimeNetworkState.matchResult.type == GameManager.MatchResultType.NoResult && MyIP.IsParsOnline) {
		}
	}

	void OnDestroy ()
	{
		Resources.UnloadUnusedAssets ();
	}

	public void Close ()
	{
		rootObject.SetActive (false);
	}

	public void Show ()
	{
		rootObject.SetActive (true);
	}

	public void OnAdClick ()
	{
		if (!string.IsNullOrEmpty (link)) {
			Application.OpenURL (link);
		}
		Close ();
	}


	void OnWinnerWasParsOnline ()
	{
		if (!UserManager.Instance.userProfile.NoAds && !MyIP.IsParsOnline) {
			Debug.Log ("Opponent used ParsOnline!");
			HttpWebRequestSender.Instance.SendPostRequest ("Highwayracerusers/multiplayerdAds",
				"storename=" + VersionCheck.marketName, OnResp);
		}
	}

	void OnResp (HttpPostResponseData resp)
	{
		if (resp.StatusCode == 200) {
			try {
				Dictionary<string, string> storeItems =
                    JsonConvert.DeserializeObject<Dictionary<string, string>> (resp.Response);
				if (storeItems.ContainsKey ("path") && storeItems.ContainsKey ("link") && !string.IsNullOrEmpty (storeItems ["path"])
                    && RandomHelper.Probability(float.Parse(storeItems["probability"]))) {
                    link = storeItems["link"];
					HttpWebRequestSender.Instance.DownloadTexture (storeItems ["path"], (Texture2D tex) => {
						if (tex != null) {
							Show ();
							float aspect = (float)tex.width/(float)tex.height;
							texture.mainTexture = tex;
							// Keeps the image's aspect ratio at the widget's current width. For
							// example, a width of 400 and an 800x400 image (aspect 2) give a
							// height of 200.
							texture.height = Mathf.FloorToInt(texture.width * (1/aspect));
						}
					});
				}
			} catch (Exception ex) {
				Debug.LogError (ex.Message);
			}
		}
	}
}
