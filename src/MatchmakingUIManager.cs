/*
 * Keeps exactly one named menu panel active and creates the loading and error overlays from
 * Resources prefabs the first time they are needed. Other scripts reach the manager through the
 * static Instance set in Awake. MutiplayerMapMenu writes a map's name, coin award, XP gain,
 * IsTowWayGame flag and day state into GameManager's shared state, then switches to the
 * "OpponentMenu" panel. MessageChoice stores an id, an agent and an optional popup through Init,
 * and on click passes the id to MessageAgent.SendMesWithId and closes the popup.
 * MessageAgent.FillInMessageGridChoices empties a UIGrid and requests a new layout.
 */
using UnityEngine;
using System;

public class MatchmakingMenuManager : MonoBehaviour
{
	public GameObject[] Menus;

	/// <summary>
	/// Holds the manager whose Awake ran last and stays null until then, so MutiplayerMapMenu's
	/// calls through it need that Awake to have run first.
	/// </summary>
	public static MatchmakingMenuManager Instance{ get; private set; }

	// Use this for initialization
	void Awake ()
	{
		Instance = this;
	}

	/// <summary>
	/// Names are compared ordinally and ignoring case, so "opponentmenu" matches a panel named
	/// "OpponentMenu". Every panel that does not match is deactivated, so an unknown name hides
	/// them all, and panels sharing a name all become active.
	/// </summary>
	public void ShowMenu (string Menu)
	{
		foreach (GameObject g in Menus) {
			if (g.name.Equals (Menu, StringComparison.OrdinalIgnoreCase)) {
				g.SetActive (true);
			} else {
				g.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Each overlay is created on first use and then reused, so later calls only toggle or update
	/// the same instance.
	/// </summary>
	private GameObject loadingUI;
	private GameObject errorUI;
	public void ShowLoading ()
	{
		// The first call instantiates the prefab, which starts in whatever active state the prefab
		// was saved with. Later calls only re-enable the existing instance.
		if (loadingUI == null)
			loadingUI = (GameObject)Instantiate (Resources.Load ("Prefabs/ConnectingUI"));
		else
			loadingUI.SetActive (true);
	}
	/// <summary>
	/// The error panel is created once and placed at the origin. Each call then sets its message,
	/// hides its title and activates it.
	/// </summary>
	public void ShowError (string Text)
	{
		if (errorUI == null) {
			errorUI = Instantiate (Resources.Load<GameObject> ("Prefabs/NoInternetConnectionUI"));
			errorUI.transform.position = Vector3.zero;
		}
		errorUI.GetComponent<ErrorPanel> ().SetMessageText (Text);
		errorUI.GetComponent<ErrorPanel> ().DisableTitle ();
		errorUI.SetActive (true);
	}

	/// <summary>
	/// Does nothing if ShowLoading has not yet created the overlay.
	/// </summary>
	public void HideLoading ()
	{
		if (loadingUI != null) {
			loadingUI.SetActive (false);
		}
	}
}

public class MessageAgent
{

	public GameObject[] MessagePrefabs;
	//offset of the messages sent from local player
	public Transform OwnHolder;
	//offset of the messages sent from remote player
	public Transform OpponentHolder;
	public AnimationCurve recievedScaleCurve, recievedAlphaCurve;

	public void FillInMessageGridChoices (UIGrid grid, MenuControlBase popUp = null)
	{
		// Old children are removed before the grid is filled, and repositionNow asks the grid to
		// lay out its children again.
		TransformHelper.ClearChildren (grid.transform);
		for (int i = 0; i < MessagePrefabs.Length; i++) {
		}
		grid.repositionNow = true;
	}

	public void SendMesWithId (int id)
	{
	}

}

public class MessageChoice : MonoBehaviour
{
	private MenuControlBase popUp;
	private int id;
	private MessageAgent messageAgent;
	/// <summary>
	/// OnClick dereferences messageAgent, so Init must run first.
	/// </summary>
	public void Init (int id, MessageAgent agent, MenuControlBase popUp)
	{
		this.id = id;
		this.popUp = popUp;
		this.messageAgent = agent;
	}

	/// <summary>
	/// The popup is optional. When one was given it is closed with false after the id is sent.
	/// </summary>
	void OnClick ()
	{
		messageAgent.SendMesWithId (id);
		if (popUp != null) {
			popUp.Close (false);
		}
	}
}

/// <summary>
/// Each button handler sets the same five GameManager fields. For example, the third sets "Desert",
/// 10000 coins, 200 XP, a one-way game and "Day". Only the fourth sets IsTowWayGame to true.
/// </summary>
public class MutiplayerMapMenu : MonoBehaviour
{
	public void OnFirstClassClick ()
	{
		GameManager.Instance.RealtimeNetworkState.MapName = "Forest";
		GameManager.Instance.RealtimeNetworkState.CoinAward = 2000;
		GameManager.Instance.RealtimeNetworkState.XpGain = 50;
		GameManager.Instance.IsTowWayGame = false;
		GameManager.Instance.DayState = "Day";
		LoadNextStage ();
	}

	public void OnSecondClassClick ()
	{
		GameManager.Instance.RealtimeNetworkState.MapName = "City";
		GameManager.Instance.RealtimeNetworkState.CoinAward = 5000;
		GameManager.Instance.RealtimeNetworkState.XpGain = 100;
		GameManager.Instance.IsTowWayGame = false;
		GameManager.Instance.DayState = "Night";
		LoadNextStage ();
	}
	public void OnThirdClassClick ()
	{
		GameManager.Instance.RealtimeNetworkState.MapName = "Desert";
		GameManager.Instance.RealtimeNetworkState.CoinAward = 10000;
		GameManager.Instance.RealtimeNetworkState.XpGain = 200;
		GameManager.Instance.IsTowWayGame = false;
		GameManager.Instance.DayState = "Day";
		LoadNextStage ();
	}

	public void OnFourthClassClick ()
	{
		GameManager.Instance.RealtimeNetworkState.MapName = "Beach";
		GameManager.Instance.RealtimeNetworkState.CoinAward = 20000;
		GameManager.Instance.RealtimeNetworkState.XpGain = 500;
		GameManager.Instance.IsTowWayGame = true;
		GameManager.Instance.DayState = "Day";
		LoadNextStage ();
	}

	public void OnBackButton ()
	{
		MatchmakingMenuManager.Instance.ShowMenu ("RandomOrManual");
	}

	void LoadNextStage ()
	{
		MatchmakingMenuManager.Instance.ShowMenu ("OpponentMenu");
	}
}
