/*
 * Shows the details and members of one clan and lets the player join, leave or manage it. Show
 * stores the clan data, opens the panel, picks which buttons appear and fills the labels.
 * OnPanelGetFocus refills the labels and fetches the member list from the server, turning it into
 * player cards. Join and leave go to the server, and on success the player's profile, the realtime
 * clan state and the visible menus are updated and saved.
 */
using UnityEngine;
using Newtonsoft.Json;

public class TeamInfoPanel : MenuControlBase
{
	/// <summary>
	/// Shape of the member-list reply; ok is "1" on success.
	/// </summary>
	public class PlayerResponse
	{
		public Data[] data;
		public string ok;
	}

	/// <summary>
	/// Field names here are matched to the reply's JSON keys, so renaming them breaks parsing.
	/// </summary>
	public class Data
	{
		public Userclan Userclan;
		public HighwayUser Highwayraceruser;
	}

	public class Userclan
	{
		public long id;
		public long user_id;
		public long clan_id;
		public string role;
	}

	public class HighwayUser
	{
		public string nickname;
		public int avatar;
		public int trophy;
		public int level;
		public string username;
	}

	/// <summary>
	/// The same object given to Show; the edit menu changes it in place, so FillInInfo shows edits
	/// without a new fetch.
	/// </summary>
	private TeamCard.Data clanData;

	public UILabel teamLabel;
	public UILabel descLabel;
    public UILabel totalTrophyLabel;
    public UILabel requiredTrophy;
    public UILabel memberLabel;
    public UILabel tagLabel;

	[Space]
	public UITexture flagTexture;
	[Space]
	public UIGrid grid;
	public GameObject PlayerCardPrefab;

	[Space]
    public GameObject JoinOrLeaveButton;
	public MenuControlBase joinedMenu;
    public MenuControlBase notJoinedMenu;

	public EditClanMenu editClanMenu;
    public PromoteClanPopUp promotePopup;
	public EditPlayerPanel eidtPlayerPanel;
	public BlockedUsersPanel blockedUsers;


    private enum ButtonState { Join , Leave }
    private ButtonState buttonState;

	[Header("Conditional Buttons")]
	public GameObject blockedButton;
	public GameObject EditButton;
	public GameObject PromoteButton;

    /// <summary>
    /// Member cards are not loaded here; that happens in OnPanelGetFocus.
    /// </summary>
    public void Show(TeamCard.Data clanData)
    {
        this.clanData = clanData;

        Show(false);
        handleButton();
        FillInInfo();
    }


    void OnPanelGetFocus()
    {
        FillInInfo();
        RefreshPlayers();
    }

    void FillInInfo()
    {
        teamLabel.text = clanData.teamName;
        descLabel.text = clanData.teamDesc;
        totalTrophyLabel.text = clanData.totalTrophies.ToString();
        requiredTrophy.text = clanData.requiredThrophies.ToString();
        // Members are shown out of a fixed 50, as on TeamCard.
        memberLabel.text = string.Format("{0}/{1}", clanData.members, 50);
        tagLabel.text = clanData.clanId.ToString();

        flagTexture.mainTexture = ClanFlagDB.Instance.GetFlag(clanData.flag);

    }

    void RefreshPlayers()
    {
        // Old cards are removed before the request, so another clan's members aren't shown while
        // it loads.
        grid.transform.ClearChildren();
        HttpWebRequestSender.Instance.SendPostRequest("Userclans/getUserclans", "clanId=" + clanData.clanId, OnPlayersResponse, true, false, HttpWebRequestSender.DefaultTimeOut);
    }

    void OnPlayersResponse(HttpPostResponseData data)
    {
        // Any other status, an ok other than "1", or an empty list leaves the grid empty.
        if (data.StatusCode == System.Net.HttpStatusCode.OK)
        {
            try
            {
	            // The raw reply is written to the Unity log before parsing.
	            UnityEngine.Debug.Log(data.Response);
                PlayerResponse resp = JsonConvert.DeserializeObject<PlayerResponse>(data.Response, JsonGlobalSetting.DefaultSetting);
                if (resp.ok == "1" && resp.data != null && resp.data.Length > 0)
                {
                    PlayerCard.Data[] playerDatas = new PlayerCard.Data[resp.data.Length];
                    for (int i = 0; i < playerDatas.Length; i++)
                    {
                        // Rank is the reply's order plus one, so only the first three entries get
                        // the tinted rank badge.
                        playerDatas[i] = new PlayerCard.Data(resp.data[i].Userclan.user_id, resp.data[i].Highwayraceruser.username, resp.data[i].Highwayraceruser.nickname,
                            resp.data[i].Highwayraceruser.trophy, resp.data[i].Userclan.role, i + 1 , resp.data[i].Highwayraceruser.level, resp.data[i].Highwayraceruser.avatar);
                    }

	                DataTable.Instance.ArrangeDataCards(playerDatas, PlayerCardPrefab, grid.transform, 10, OnSpawn: obj =>
	                {
		                PlayerCard card = obj.GetComponent<PlayerCard>();
		                // Edit buttons appear only on other members of the player's own clan: a
		                // superadmin can edit anyone except another superadmin, and an admin can
		                // edit only plain users. For example, an admin sees no button on another
		                // admin.
		                if (clanData.clanId == UserManager.Instance.userProfile.clanId && card.data.username != GameManager.Instance.UserName)
		                {
			                if (UserManager.Instance.userProfile.clanRole == "superadmin" && card.data.role != "superadmin")
				                card.EnableEditButton(OnEditPlayerClicked);
			                else if (UserManager.Instance.userProfile.clanRole == "admin" && card.data.role == "user")
				                card.EnableEditButton(OnEditPlayerClicked);

		                }
	                }, onComplete: () =>
	                {
		                // Runs after all cards exist, then resets the scroll view to the top.
		                grid.repositionNow = true;
                        UIHelpers.RefreshContentPivot(grid.GetComponentInParent<UIScrollView>(), UIWidget.Pivot.Top, this);
	                });
                }
            }
            catch (JsonReaderException)
            {
                // Only JSON read errors are caught; the raw reply is logged.
                Debug.LogErrorFormat("Json parsing error for Userclans/getUserclans : {0}" ,data.Response);
            }
        }
    }

    void handleButton()
    {
		// Role-gated buttons are hidden first so a clan viewed earlier doesn't leave them showing.
		blockedButton.SetActive(false);
		EditButton.SetActive(false);
		PromoteButton.SetActive(false);
		// Members of a different clan see no join or leave button.
		if (UserManager.Instance.joinedClan)
        {
            if (UserManager.Instance.userProfile.clanId == clanData.clanId)
            {
                buttonState = ButtonState.Leave;
                JoinOrLeaveButton.GetComponentInChildren<UILocalize>().SetKey("LEAVE_TEAM");
                JoinOrLeaveButton.SetActive(true);

	            // Admins and superadmins get the blocked-users and promote buttons; only
	            // superadmins also get edit.
	            if (UserManager.Instance.userProfile.clanRole == "superadmin" || UserManager.Instance.userProfile.clanRole == "admin")
	            {
					blockedButton.SetActive(true);
		            PromoteButton.SetActive(true);
	            }
	            if (UserManager.Instance.userProfile.clanRole == "superadmin")
	            {
		            EditButton.SetActive(true);
	            }

            }
            else
                JoinOrLeaveButton.SetActive(false);
        }
        else
        {
            buttonState = ButtonState.Join;
            JoinOrLeaveButton.GetComponentInChildren<UILocalize>().SetKey("JOIN_TEAM");
            JoinOrLeaveButton.SetActive(true);
        }
    }

    public void OnButton()
    {
        switch (buttonState)
        {
            case ButtonState.Join:
                // Trophies must reach the requirement: with 450 against 500 the request isn't sent
                // and LACK_TROPHY is shown.
                if(UserResource.Instance.Trophy >= (int)clanData.requiredThrophies)
                    HttpWebRequestSender.Instance.SendPostRequest("Userclans/joinUserclan", "clanId=" + clanData.clanId, OnJoin, false, true, HttpWebRequestSender.DefaultTimeOut);
                else
					EzMessageBox.Show(Localization.Get("LACK_TROPHY"), string.Empty  , EzMessageBox.ButtonsModes.OkOnly, string.Empty ,null, null, string.Empty);
                break;
            case ButtonState.Leave:
                EzMessageBox box = EzMessageBox.Show(Localization.Get("LEAVE_CONFIRM"), Localization.Get("LEAVE_TEAM"), EzMessageBox.ButtonsModes.YesNo, string.Empty, null, null, string.Empty);
                // The leave request is sent only after the player answers yes.
                box.OnResult = x =>
                {
                    if (x == EzMessageBox.buttons.yesButton)
                        HttpWebRequestSender.Instance.SendPostRequest("Userclans/leaveUserclan", "clanId=" + clanData.clanId, OnLeave, false, true, HttpWebRequestSender.DefaultTimeOut);
                };
                break;
        }
    }

    public void OnEditClan()
    {
        editClanMenu.Show(clanData);
    }

    public void OnPromoteClanButton()
    {
        promotePopup.Show(clanData.clanId);
    }

    void OnJoin(HttpPostResponseData resp)
    {
        if (resp.StatusCode == System.Net.HttpStatusCode.OK)
        {
            try
            {
                // The reply reuses RandomOrManualMenu's response type.
                RandomOrManualMenu.Response respJson = JsonConvert.DeserializeObject<RandomOrManualMenu.Response>(resp.Response);
                if (respJson != null)
                {
                    if (respJson.ok == "1")
                    {
                        // On success the profile's clan fields and UserID are replaced with the
                        // reply's values before saving.
                        UserManager.Instance.userProfile.clanName = respJson.data.name;
                        UserManager.Instance.userProfile.clanId = respJson.data.clan_id;
                        UserManager.Instance.userProfile.clanFlag = respJson.data.flag;
                        UserManager.Instance.userProfile.clanUserId = respJson.data.userclan_id;
                        UserManager.Instance.userProfile.clanRole = respJson.data.role;
                        UserManager.Instance.userProfile.clanPassword = respJson.data.password;
                        UserManager.Instance.userProfile.UserID = respJson.data.user_id;

                        // Rebuilds myClan from the reply with list index 0, so MyTeamPanel shows
                        // the joined clan.
                        GameManager.Instance.RealtimeNetworkState.myClan = new TeamCard.Data(respJson.data.clan_id, respJson.data.flag, respJson.data.name, respJson.data.description, respJson.data.member, respJson.data.trophy, (safeInt)respJson.data.require_trophy, respJson.data.password, 0);
                        UserManager.Instance.SaveToFile(false);

                        Close(false);
                        MenuControlBase.CurrentFocusedMenu.Close(false);
                        joinedMenu.Show(false);

                        if (RealTimeNetworkManager.Instance != null)
                            RealTimeNetworkManager.Instance.RefreshPlayerProperties();

                    }
                    else if (respJson.message != null)
                    {
                        // Messages are compared in lower case, so "Kicked" and "KICKED" both
                        // match.
                        switch (respJson.message.ToLower())
                        {
                            case "kicked":
                                EzMessageBox.Show(Localization.Get("KICKED_MES"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly, "attention", null, null, string.Empty);
                                break;
                            case "full":
                                EzMessageBox.Show(Localization.Get("FULL_MES"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly, "attention", null, null, string.Empty);
                                break;
                            default:
                                Debug.LogError("Unexpected message for joining: " + respJson.message);
                                LogToServer.Log("Join-Clan", "Unexpected message for joining , Data: " + resp.Response);
                                break;
                        }

                    }
                    else
                    {
                        // A failed reply without a message is logged to the server, with no
                        // message box.
                        LogToServer.Log("Join-Clan", "Unexpected message for joining , Data: " + resp.Response);
                    }
                }
            }
            catch(JsonReaderException ex)
            {
                Debug.LogError("Userclans/joinUserclan Bad Json Format: " + resp.Response);
                LogToServer.Log("Join-Clan", ex.Message + " \n " + ex.StackTrace + " \n  Data: " + resp.Response);
            }
            catch (System.Exception ex)
            {
                // This general handler comes after the JSON one because C# requires the more
                // specific catch first.
                LogToServer.Log("Join-Clan", ex.Message + " \n " + ex.StackTrace + " \n ");
            }
        }
    }

    void OnLeave(HttpPostResponseData resp)
    {
        // Non-OK replies are ignored, leaving clan state unchanged.
        if (resp.StatusCode == System.Net.HttpStatusCode.OK)
        {

            // -1 marks no clan; role, flag and password stay as they were in the profile.
            UserManager.Instance.userProfile.clanId = -1;
            UserManager.Instance.userProfile.clanName = null;

            // Screens reading myClan, such as MyTeamPanel.UpdateUI, need a clan again before they
            // show.
            GameManager.Instance.RealtimeNetworkState.myClan = null;

            if (RealTimeNetworkManager.Instance != null)
                RealTimeNetworkManager.Instance.RefreshPlayerProperties();

            UserManager.Instance.SaveToFile(false);

            Close(false);
            MenuControlBase.CurrentFocusedMenu.Close(false);
            notJoinedMenu.Show(false);
        }
    }


    void OnEditPlayerClicked(PlayerCard.Data data)
    {
        // Reached only from edit buttons that the role check in OnPlayersResponse enabled.
        eidtPlayerPanel.Show(data);
    }


	public void OnBlockedButton()
	{
		blockedUsers.Show(clanData);
    }


}
