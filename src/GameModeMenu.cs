/*
 * Routes the game-mode buttons to scene loads, setting GameManager's mode first for the classic,
 * career and realtime-network modes. On Start it asks the server for the user's ID, and an OK
 * reply marks the menu as online and stores the ID in the saved profile. Once online, the knockout
 * button loads the knockout scene directly. Otherwise it sends the same ID request and enters the
 * scene from that reply, with GoingKnockOut blocking repeat taps while the request is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using System.Net.Sockets;
using Debug = UnityEngine.Debug;

public class GameModeMenu : MonoBehaviour
{
    /// <summary>
    /// True while the knockout ID request is pending. OnKnockOutResponse clears it whatever the
    /// reply status, so a failed reply lets the button be tapped again.
    /// </summary>
    private bool GoingKnockOut;
    /// <summary>
    /// Set only by an OK reply to either ID request and never cleared afterwards.
    /// </summary>
    private bool ConnectedToInternet;

	void Start()
    {
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/getUserId", "username=" + GameManager.Instance.UserName, OnInternetResponse, true, false);
	}

	public void ClassicModeButton()
	{
	    GameManager.Instance.gameMode = GameMode.Classic;
	    LevelChange.LoadLevelAsync("ClassicGarage");
	}

	public void CareerModeButton()
	{
        GameManager.Instance.gameMode = GameMode.Career;
	    LevelChange.LoadLevelAsync("CareerGameMode");
	}

    public void KnockOutModeButton()
    {
        if (!GoingKnockOut)
        {
            if(ConnectedToInternet)
                LevelChange.LoadLevelAsync("KnockoutModeSelect");
            else
            {
                HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/getUserId", "username=" + GameManager.Instance.UserName, OnKnockOutResponse);
                GoingKnockOut = true;
            }                
        }
    }

	public void BackButton()
	{
        LevelChange.LoadLevelAsync("MainMenu");
	}

    public void OnRealTimeNetworkButton()
    {
        GameManager.Instance.gameMode = GameMode.RealtimeNetwork;
        LevelChange.LoadLevelAsync("ClassicGarage");
    }

    private void OnKnockOutResponse(HttpPostResponseData response)
    {
        // Unity makes a destroyed component compare equal to null, so a reply that arrives after
        // the scene has changed is dropped here.
        if (this == null) return;
        GoingKnockOut = false;

        // A non-OK reply only resets GoingKnockOut: no message is shown and the scene stays as it
        // is.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            ConnectedToInternet = true;
            var temp = JsonConvert.DeserializeObject<UserIdHandler.Response>(response.Response);
            UserManager.Instance.userProfile.UserID = temp.userId;
            UserManager.Instance.SaveToFile(false);
            LevelChange.LoadLevelAsync("KnockoutModeSelect");
        }
    }

    private void OnInternetResponse(HttpPostResponseData response)
    {
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            ConnectedToInternet = true;
            var temp = JsonConvert.DeserializeObject<UserIdHandler.Response>(response.Response);
            UserManager.Instance.userProfile.UserID = temp.userId;
            UserManager.Instance.SaveToFile(false);
        }
    }

    /// <summary>
    /// Pings a fixed host up to five times: the first try plus four retries. A try ends after 2.5 s
    /// of unscaled time, or when the ping finishes with a negative time. A positive time shows the
    /// loading UI and loads the knockout scene. Using up the retries removes the connecting UI and
    /// shows the no-connection UI.
    /// </summary>
    IEnumerator GoKnockOut()
    {
        GoingKnockOut = true;

        int retry = 4;
        GameObject connectingUI = (GameObject) Instantiate(Resources.Load("Prefabs/ConnectingUI"));

        yield return new WaitForSeconds(0.2f);

        float startTime = Time.unscaledTime;

        Ping ping = new Ping("4.2.2.4");

        while (true)
        {
            if (ping.isDone && ping.time > 0)
            {
                Instantiate(Resources.Load("Prefabs/LoadingUI"));
                yield return null;
                LevelChange.LoadLevelAsync("KnockoutModeSelect");
                break;
            }

            if (Time.unscaledTime - startTime > 2.5f || (ping.time < 0 && ping.isDone))
            {
                if (retry == 0)
                {
                    ping.DestroyPing();
                    Destroy(connectingUI);
                    Instantiate(Resources.Load("Prefabs/NoInternetConnectionUI"));
                    break;
                }

                retry--;
                startTime = Time.unscaledTime;
                ping = new Ping("4.2.2.4");
            }

            yield return null;
        }

        GoingKnockOut = false;
    }

}
