/*
 * Shows a self-advertisement on the main menu for profiles without NoAds and opens the ad's target
 * when it is clicked. Start hides the UITexture and fires the request. OnResp keeps a usable
 * response in data and downloads its image, showing the texture sized to the image's aspect ratio.
 * OnClick uses the stored data and does nothing until a usable response has arrived.
 */
using UnityEngine;
using System.Net;

public class MainMenuAdd : MonoBehaviour {

	public UITexture texture;
	MainMenuSelfAdRequest.Response data;

	void Start()
	{
		texture.enabled = false;
		if (!UserManager.Instance.userProfile.NoAds) {
			new MainMenuSelfAdRequest (OnResp)
				.SetData (VersionCheck.marketName, "shadowracer")
				.Fire (false, true, HttpWebRequestSender.DefaultTimeOut);
		}
	}

	void OnDestroy()
	{
	    Resources.UnloadUnusedAssets();
	}


	void OnResp(HttpStatusCode code, MainMenuSelfAdRequest.Response resp)
	{
		if ((int)code == 200 && resp != null) 
		{
			if(!string.IsNullOrEmpty(resp.IntentUri))
			{
				// A response flagged ParsOnline is dropped when MyIP.IsParsOnline is true or when
				// RandomHelper.Probability(0.65f) returns true; otherwise it goes on to be shown.
				if (resp.ParsOnline && (MyIP.IsParsOnline || RandomHelper.Probability(0.65f)))
				{
					return;
				}

				this.data = resp;

				HttpWebRequestSender.Instance.DownloadTexture (resp.TextureUrl, tex => 
				{
					if (tex != null)
					{
						texture.enabled = true;
						texture.mainTexture = tex;
						float ratio = (float)tex.width / (float)tex.height;

						// Height is width divided by the aspect ratio: a 600x300 image gives ratio
						// 2, so a 400-wide widget becomes 200 high.
						texture.height = Mathf.FloorToInt(texture.width * (1f/ratio));
					}
				});

			}
		}

	}

	public void OnClick()
	{
        if (data == null) return;
        try
	    {
	        AndroidHelper.Instance.ImplicitIntent(data.IntentUri, data.IntentAction, data.IntentExtra);
	    }
	    catch
	    {
	        // If the intent call throws for any reason, IntentUri is opened as a plain URL
	        // instead.
	        Application.OpenURL(data.IntentUri);
	    }
	}
}
