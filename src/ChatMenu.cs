/*
 * Runs a clan chat panel. On enable it clears old rows, zeroes the online count, disables the chat
 * button and requests the clan's members. A good reply fills a map from user id to nickname and
 * role, then fetches the XMPP server, connects, logs in, binds and joins the clan room. Room
 * messages become MessageUI rows in the table, and join and leave presences move the online count.
 * Text comes from the touch keyboard or an in-scene input and is sent only while ready. One tries
 * counter is shared by member-request retries and reconnects, and OnReady resets it.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using Xmpp;
using static Xmpp.MUCMaster;
using Xmpp.Unity;

public partial class ChatMenu : MonoBehaviour
{
	[SerializeField]
	public bool debug = true;

	[Space]
	public UITable table;

	public MessageUI messagePrefab;

	public UIButton chatButton;

	public GameObject TextEditorRoot;

	public UIInput chatEditorInput;

	public UILabel OnlineCountLabel;

	/// <summary>
	/// Set while a touch keyboard opened by DisplayKeyboard is in use. Update polls it each frame
	/// and drops it once the text is done or cancelled.
	/// </summary>
	private TouchScreenKeyboard keyboard;

	private List<MessageUI> currentMessages = new List<MessageUI>();

	private const string TAG = "XMPP";

	private const int maxCharacterLimit = 200;

	private bool ready;

	private int _usersJoined;

	private XmppServerData serverData;

	private int tries;

	private const int TRY_COUNT = 5;

	private UnityXmppClient client;

	public MyTeamPanel myTeamPanel;

	private Dictionary<string, PlayerData> uniqueIdToPlayerData = new Dictionary<string, PlayerData>();

	/// <summary>
	/// Every assignment refreshes OnlineCountLabel, so the label follows joins, leaves and resets.
	/// </summary>
	private int UsersJoined
	{
		get
		{
			return _usersJoined;
		}
		set
		{
			_usersJoined = value;
			UpdateUserOnlinesText();
		}
	}

	private void OnEnable()
	{
		ClearCurrentMessages();
		UsersJoined = 0;
		OnNotReady();
		GetUsers();
		TextEditorRoot.SetActive(value: false);
	}

	private void Update()
	{
		if (keyboard != null)
		{
			// Longer text is cut back each frame, so a 250-character entry is sent as its first
			// 200 characters.
			if (keyboard.text.Length > maxCharacterLimit)
			{
				keyboard.text = keyboard.text.Substring(0, maxCharacterLimit);
			}
			if (keyboard.done)
			{
				SendMessage(keyboard.text);
				keyboard = null;
			}
			else if (keyboard.wasCanceled)
			{
				keyboard.text = string.Empty;
				keyboard = null;
			}
		}
	}

	public void OnSubmitChat()
	{
		// Called from the in-scene input. It sends, empties the field and hides the editor.
		SendMessage(UIInput.current.value);
		UIInput.current.value = string.Empty;
		TextEditorRoot.SetActive(value: false);
	}

	public void DisplayKeyboard()
	{
		// With a touch keyboard the text arrives later through Update. Otherwise the in-scene
		// editor is toggled and gets focus when it opens.
		if (TouchScreenKeyboard.isSupported)
		{
			if (!TouchScreenKeyboard.visible)
			{
				keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, autocorrection: true, multiline: true, secure: false, alert: false, "Enter your message...");
			}
			return;
		}
		TextEditorRoot.SetActive(!TextEditorRoot.activeSelf);
		if (TextEditorRoot.activeSelf)
		{
			chatEditorInput.isSelected = true;
		}
	}

	private void GetUsers()
	{
		// The reply goes to OnPlayersResponse, which may call this again on failure.
		HttpWebRequestSender.Instance.SendPostRequest("Userclans/getUserclans", "clanId=" + UserManager.Instance.userProfile.clanId, OnPlayersResponse, silent: true, shallEncrypt: false, HttpWebRequestSender.DefaultTimeOut);
	}

	private void OnPlayersResponse(HttpPostResponseData data)
	{
		if (data.StatusCode == System.Net.HttpStatusCode.OK)
		{
			try
			{
				Debug.Log(data.Response);
				TeamInfoPanel.PlayerResponse playerResponse = JsonConvert.DeserializeObject<TeamInfoPanel.PlayerResponse>(data.Response, global::JsonGlobalSetting.DefaultSetting);
				// Only ok "1" with at least one member rebuilds the map and starts the XMPP setup.
				// Any other OK reply, or a parse error, ends here with no retry.
				if (playerResponse.ok == "1" && playerResponse.data != null && playerResponse.data.Length > 0)
				{
					uniqueIdToPlayerData.Clear();
					TeamInfoPanel.Data[] data2 = playerResponse.data;
					foreach (TeamInfoPanel.Data data3 in data2)
					{
						// Keyed by the user id, the sender's nickname in the room. The first entry
						// for an id wins, and later ones are only logged.
						if (uniqueIdToPlayerData.ContainsKey(data3.Userclan.user_id.ToString()))
						{
							Debug.LogError("Repeated username : " + data3.Highwayraceruser.username);
							Debug.LogError("Repeated name : " + data3.Highwayraceruser.nickname);
							Debug.LogError("Repeated username : " + data3.Userclan.role);
						}
						else
						{
							uniqueIdToPlayerData.Add(data3.Userclan.user_id.ToString(), new PlayerData(data3.Highwayraceruser.nickname, data3.Userclan.role));
						}
					}
					SetUpXmppClient();
				}
				return;
			}
			catch (JsonReaderException)
			{
				Debug.LogErrorFormat("Json parsing error for Userclans/getUserclans : {0}", data.Response);
				return;
			}
		}
		// Only a non-OK status retries. Starting from 0, tries reaches 1 to 4 on the retries, so
		// at most five requests go out.
		tries++;
		if (tries < TRY_COUNT)
		{
			GetUsers();
		}
	}

	private void SetUpXmppClient()
	{
		// A non-OK reply from the server lookup leaves client unset, and the chat stays not ready.
		new GetXmppServer(delegate (HttpStatusCode code, XmppServerData data)
		{
			if (code == HttpStatusCode.OK)
			{
				client = new UnityXmppClient(data.host, data.address, int.Parse(data.port), debug);
				serverData = data;
				client.Connect(OnConnectResult);
				// Removing before adding keeps OnDisconnected subscribed only once on this client.
				client.OnDisconnected -= OnDisconnected;
				client.OnDisconnected += OnDisconnected;
			}
		}).Fire(false, false, HttpWebRequestSender.DefaultTimeOut);
	}

	private void OnConnectResult(ErrorCodes code, object extra)
	{
		if (code == ErrorCodes.OK)
		{
			Debug.unityLogger.Log("XMPP", "Connected");
			// The region prefix goes before both the login name and the room name.
			string prefix = "n";
			if (CarsDataCollection.Region == ZenvoTor.Region.International)
			{
				prefix = "i";
			}
			client.Login(prefix + UserManager.Instance.userProfile.UserID, UserManager.Instance.userProfile.clanPassword, delegate (ErrorCodes loginCode, object loginExtra)
			{
				if (loginCode == ErrorCodes.OK)
				{
					Debug.unityLogger.Log("Login success");
					client.Bind(delegate (ErrorCodes bindcode, object bindextra)
					{
						if (bindcode == ErrorCodes.OK)
						{
							Debug.unityLogger.Log("Bind success");
							// The nickname in the room is the bare UserID. OnGotMessage and
							// OnUserLeft compare against it. The handlers are set first, so the
							// room's presences that answer the join are counted.
							client.Muc.OnUserLeftRoom = OnUserLeft;
							client.Muc.OnUserJoinedRoom = OnUserJoined;
							client.Muc.JoinRoom(UserManager.Instance.userProfile.UserID.ToString(), prefix + UserManager.Instance.userProfile.clanId + "@conference." + serverData.host);
							// OnReady runs as soon as the join is sent, without waiting for the
							// server's answer.
							OnReady();
						}
					});
				}
			});
		}
	}

	private void OnReady()
	{
		tries = 0;
		ready = true;
		chatButton.isEnabled = true;
		client.Muc.OnGotMessage += OnGotMessage;
	}

	private void OnNotReady()
	{
		ready = false;
		if (chatButton != null)
		{
			chatButton.isEnabled = false;
		}
	}

	private void OnDisconnected(ErrorCodes code, object extra)
	{
		OnNotReady();
		UsersJoined = 0;
		// Unity's destroyed-object check. A reconnect happens only while the panel is still active
		// and under the shared try limit.
		if (this != null && base.isActiveAndEnabled)
		{
			tries++;
			if (tries < TRY_COUNT)
			{
				Debug.Log("Restarting Xmpp");
				client.Dispose();
				// OnEnable repeats the whole start: it clears rows, fetches members again and
				// builds a new client.
				OnEnable();
			}
		}
	}

	private void OnGotMessage(ErrorCodes code, object msg)
	{
		// Messages that arrive after the panel is destroyed are ignored.
		if (!this)
		{
			return;
		}
		Message message = msg as Message;
		Debug.unityLogger.Log("Recived : " + message.message);
		if (message.dateTime.HasValue)
		{
			Debug.unityLogger.Log("time: " + message.dateTime.Value);
		}
		MessageUI messageUI = UnityEngine.Object.Instantiate(messagePrefab);
		// A sender missing from the map is shown by its raw room nickname with no role. The
		// own-message flag compares the sender with the local UserID.
		string text = message.User;
		string role = string.Empty;
		if (uniqueIdToPlayerData.ContainsKey(message.User))
		{
			text = uniqueIdToPlayerData[message.User].nickname;
			role = uniqueIdToPlayerData[message.User].role;
		}
		messageUI.Init(message.message, text, message.dateTime, role, message.User.Equals(UserManager.Instance.userProfile.UserID.ToString()));
		messageUI.transform.SetParent(table.transform);
		messageUI.transform.localScale = Vector3.one;
		messageUI.transform.localPosition = Vector3.zero;
		currentMessages.Add(messageUI);
		// Restarting the named coroutine makes several messages in one frame cause a single
		// reposition.
		StopCoroutine("repoTable");
		StartCoroutine("repoTable");
	}

	private void OnUserLeft(ErrorCodes code, object leavingInfo)
	{
		if (code == ErrorCodes.OK)
		{
			LeavingInfo leavingInfo2 = leavingInfo as LeavingInfo;
			// Only a kick of the local user shows the notice, and confirming it loads the main
			// menu. Every OK leave, that one included, lowers the count.
			if (leavingInfo2 != null && leavingInfo2.nick == UserManager.Instance.userProfile.UserID.ToString() && leavingInfo2.type == LeavingInfo.Type.Kicked)
			{
				EzMessageBox eMB = EzMessageBox.Show(Localization.Get("YOU_KICKED"), string.Empty, EzMessageBox.ButtonsModes.OkOnly, "attention");
				eMB.OnResult = delegate
				{
					LevelChange.LoadLevelAsync("MainMenu");
				};
			}
			UsersJoined--;
		}
	}

	private void OnUserJoined(ErrorCodes code, object joinInfo)
	{
		if (code == ErrorCodes.OK)
		{
			UsersJoined++;
		}
	}

	private IEnumerator repoTable()
	{
		// Waits one frame so new rows are in the table before it repositions. Afterwards it sets
		// the scroll view's drag amount to (0.5, 1).
		yield return null;
		table.repositionNow = true;
		table.onReposition = delegate
		{
			UIScrollView uIScrollView = table.GetComponentInParent<UIScrollView>();
			UIHelpers.SetDragAmountSmooth(uIScrollView, 0.5f, 1f);
		};
	}

	private void SendMessage(string msg)
	{
		// Whitespace is trimmed. Empty text, or any text while not ready, is dropped.
		msg = msg.Trim();
		if (!string.IsNullOrEmpty(msg) && ready)
		{
			client.Muc.SendMessage(msg);
		}
	}

	private void ClearCurrentMessages()
	{
		foreach (MessageUI currentMessage in currentMessages)
		{
			UnityEngine.Object.Destroy(currentMessage.gameObject);
		}
		currentMessages.Clear();
	}

	private void UpdateUserOnlinesText()
	{
		if (OnlineCountLabel != null)
		{
			OnlineCountLabel.text = string.Format(Localization.Get("PLAYERS_ONLINE"), UsersJoined);
		}
	}

	private void OnDisable()
	{
		// When ready, the client is disconnected and released. Otherwise a client still connecting
		// is disconnected but kept.
		if (ready)
		{
			client.Disconnect();
			client = null;
			OnNotReady();
		}
		if (client != null)
		{
			client.Disconnect();
		}
	}
}
