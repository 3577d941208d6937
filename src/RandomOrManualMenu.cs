/*
 * Drives the online race menu. It shows the reward details of the arena picked by the player's
 * trophy count, along with the player's name, avatar and clan, and sends each button to the
 * random, friend or clan matchmaking screens. Random matchmaking fetches the server time and
 * connects to the matchmaker. It then writes the arena settings into the shared GameManager
 * network state and builds an opponent filter that leaves out users met in the last ten minutes. A
 * clan POST fills the user profile and sets the static gotClanResponse flag, and the clan button
 * checks that flag before it opens either clan menu.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;

/// <summary>
/// IEzSaver supplies the ReadFromFile call that loads the stored online match history in the random
/// matchmaking path.
/// </summary>
public class RandomOrManualMenu : MenuControlBase, IEzSaver
{
    #region Public Members

    /// <summary>
    /// Maps the player's trophy count to an arena row. UpdateOfficialUI and SetPropertiesFromArena
    /// each look the row up on their own, so they agree only while the trophy count stays the same
    /// between the two calls.
    /// </summary>
    public ArenaDB arenaDb;
    
    [HeaderAttribute("Labels")]
    
    public UILabel LocationLabel;
    public UILabel DayStateLabel;
    public UILabel XpLabel;
    public UILabel CoinLabel;
    public UILabel TwoWayLabel;
    public UILabel trophyLabel;
    public UILabel timeLabel;
    public UILabel ArenaLabel;
    [SpaceAttribute]
    public UITexture clanFlag;
    public UILabel clanLabel;
    public UILabel usernameLabel;
    public UITexture avatarTexture;

    public GameObject ChangeServerButton;

    [HeaderAttribute("Textures")]
    
    public UITexture LocationTextureSlot;
    public Texture ForestTexture;
	public Texture CityTexture;
	public Texture DesertTexture;
	public Texture BeachTexture;

    [HeaderAttribute("Menus")]

    public MenuControlBase OpponentMenu;
    public MenuControlBase CreateMenu;
    public MenuControlBase joinedClanMenu;
    public MenuControlBase notJoinedClanMenu;
    public MenuControlBase leaderBoardMenu;
    public ServerSelectMenu serverSelectMenu;

    public TrophyBar trophyBar;
    
    /// <summary>
    /// Static, so the value is shared by every instance of the menu. Awake clears it, and only a
    /// clan response that parses sets it to true. Until then, OnClanButton fetches the clan instead
    /// of opening a clan menu.
    /// </summary>
    public static bool gotClanResponse = false;
    
    #endregion

    #region Private Methods

    /// <summary>
    /// Clearing the flag here makes each new menu instance fetch clan data again before the clan
    /// button can act on old data.
    /// </summary>
    void Awake()
    {
        gotClanResponse = false;
        this.SubmitTrophyLevelToServer();
    }

    /// <summary>
    /// Re-evaluates the change-server button whenever NetworkingIpManager raises OnGetData, which
    /// covers a server list that arrives after Start has already run.
    /// </summary>
    protected void OnEnable()
    {
        NetworkingIpManager.OnGetData += this.ShowChangeServerButton;
    }

    /// <summary>
    /// Unsubscribing keeps the static event from calling into a disabled or destroyed menu.
    /// </summary>
    protected void OnDisable()
    {
        NetworkingIpManager.OnGetData -= this.ShowChangeServerButton;
    }

	public void Start()
    {
        // In realtime tournament mode, random matchmaking starts at once, with no button press.
        if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork && GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
        {
            this.OnRandomButton();
        }

        this.UpdateOfficialUI();
        this.UpdateSelfUI();
        this.ShowChangeServerButton();
    }

    void OnPanelGetFocus()
    {
        // Draws the clan from the cached profile first. The request below then refreshes it
        // through OnClanResponse.
        this.UpdateClanUI();
        // A profile with a positive UserID sends the auth form. Any other profile sends its userId
        // to the unencrypted endpoint.
        if (UserManager.Instance.userProfile.UserID > 0)
        {
            HttpWebRequestSender.Instance.SendPostRequest("Userclans/myClan", "authkey=AUTH_TOKEN_PLACEHOLDER", this.OnClanResponse, true, true, HttpWebRequestSender.DefaultTimeOut);
        }
        else
        {
            HttpWebRequestSender.Instance.SendPostRequest("Userclans/myClanunencrypted", "userId=" + UserManager.Instance.userProfile.UserID, this.OnClanResponse, true, false, HttpWebRequestSender.DefaultTimeOut);
        }

        GameManager.Instance.gameMode = GameMode.RealtimeNetwork;
    }

    public void OpenServerSeletMenu()
    {
        this.serverSelectMenu.Show(false);
    }

    public void OnRandomButton()
    {
        // With no gas, the popup shows and the method returns before any loading indicator or
        // network call starts.
        if (UserResource.Instance.IsGasEmpty())
        {
            GasPopUp.CreateAndShow();
            return;
        }

        MatchmakingMenuManager.Instance.ShowLoading();
        GameManager.Instance.RealtimeNetworkState.mode = GameManager.RealTimeNetworkingInfo.Mode.Random;

        // Server time is fetched first so match history is compared against the server clock
        // rather than the device clock. A non-OK status hides the loading indicator and shows an
        // error.
        TimeRequest timeRequest = new TimeRequest((statusCode, p_serverTime) =>
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null. This
            // stops a late callback from touching a menu that has already been torn down.
            if (this == null)
            {
                return;
            }

            if (statusCode == System.Net.HttpStatusCode.OK)
            {
                ShadowRacerMatchMaker.Instance.ConnectToServer((connected) =>
                {
                    MatchmakingMenuManager.Instance.HideLoading();
                    if (connected)
                    {
                        // Along with returning the arena's minimum car class, this writes the map,
                        // rewards, two-way flag, day state and traffic density into the shared
                        // network state.
                        int minCarClass = (int)this.SetPropertiesFromArena();
                        int carClass = (int)GameManager.Instance.RealtimeNetworkState.lastUsedData.carClass;

                        // When no branch below matches, the value stays null. string.Format then
                        // puts an empty string in its place, so the final filter begins with "()
                        // AND".
                        string sqlString = null;
                        if (GameManager.Instance.realTimeMode == RealTimeMode.Tournament &&
                            GameManager.Instance.tournamentMode == TournamentMode.RewardTournament)
                        {
                            sqlString = string.Format("C2=\"{0}\" AND C3=\"{1}\" AND C5=\"{2}\"", RealTimeNetworkManager.Version, GameManager.Instance.UserFullCarName, GameManager.Instance.tournamentMode.ToString());
                        }
                        else if (GameManager.Instance.realTimeMode == RealTimeMode.Tournament && GameManager.Instance.tournamentMode == TournamentMode.Free)
                        {
                            // The format indices are swapped relative to the argument order: {1}
                            // takes the version and {0} takes the car class.
                            sqlString = string.Format("C2=\"{1}\" AND C0={0} AND C5=\"global\"", carClass, RealTimeNetworkManager.Version);
                        }
                        else if (GameManager.Instance.realTimeMode == RealTimeMode.Arena)
                        {
                            if (carClass >= minCarClass)
                            {
                                // Example: with car class 3 and minimum class 2, rooms match when
                                // C1=2 and C0 >= C1, or when C0 = 3, for the same version and the
                                // "global" C5 value.
                                sqlString = string.Format("C2=\"{2}\" AND (( C0 >= C1 AND C1={1}) OR C0 = {0}) AND C5=\"global\"", carClass, minCarClass, RealTimeNetworkManager.Version);
                            }
                            else
                            {
                                // When the player's car is below the arena minimum, only rooms
                                // with exactly the same class in C0 match.
                                sqlString = string.Format("C2=\"{1}\" AND (C0 = {0}) AND C5=\"global\"", carClass, RealTimeNetworkManager.Version);
                            }
                        }

                        List<MatchHistory> historyList = this.ReadFromFile<List<MatchHistory>>("OnlineMatchHistory");
                        // Keeps users whose recorded match time plus ten minutes is still later
                        // than the server time. Example: a match at 12:00 is excluded at 12:07 and
                        // allowed again at 12:11. Distinct removes repeated user ids before they
                        // are joined.
                        List<string> historyUserIds = historyList.Where(q => q.time + new TimeSpan(0, 10, 0) > p_serverTime.time).Select(q => q.userId).Distinct().Select(q => q.ToString()).ToList();
                        // Wraps the mode filter in parentheses so the AND with the exclusion list
                        // applies to the whole expression.
                        sqlString = string.Format("({0}) AND C4 NOT IN ({1})", sqlString, string.Join(",", historyUserIds.ToArray()));

                        this.OpponentMenu.Show(false);
                    }
                    else
                    {
                        // The loading indicator is already hidden at the top of this callback, so
                        // only the error still needs to be shown.
                        MatchmakingMenuManager.Instance.ShowError(Localization.Get("ERROR_SERVER"));
                    }
                }, false);
            }
            else
            {
                // Without this call, a failed time request would leave the loading indicator up,
                // because the connect callback that normally hides it never runs.
                MatchmakingMenuManager.Instance.HideLoading();
                MatchmakingMenuManager.Instance.ShowError(Localization.Get("ERROR_SERVER"));
            }
        });

        timeRequest.Fire(false, false, HttpWebRequestSender.DefaultTimeOut);
    }

    public void OnMnaualButton()
    {
        if (UserResource.Instance.IsGasEmpty())
        {
            GasPopUp.CreateAndShow();
            return;
        }

        MatchmakingMenuManager.Instance.ShowLoading();
        // Friend mode is set before connecting. This path passes true to ConnectToServer, where
        // the random path passes false.
        GameManager.Instance.RealtimeNetworkState.mode = GameManager.RealTimeNetworkingInfo.Mode.Friend;

        ShadowRacerMatchMaker.Instance.ConnectToServer((connected) =>
        {
            MatchmakingMenuManager.Instance.HideLoading();
            if (connected)
            {
                this.CreateMenu.Show(false);
            }
            else
            {
                MatchmakingMenuManager.Instance.ShowError(Localization.Get("ERROR_SERVER"));
            }
        }, true);
    }

    public void OnClanButton()
    {
        // The two branches differ only in which clan menu opens on a successful connection.
        if (gotClanResponse)
        {
            if (UserManager.Instance.joinedClan)
            {
                MatchmakingMenuManager.Instance.ShowLoading();
                GameManager.Instance.RealtimeNetworkState.mode = GameManager.RealTimeNetworkingInfo.Mode.Friend;

                ShadowRacerMatchMaker.Instance.ConnectToServer((connected) =>
                {
                    MatchmakingMenuManager.Instance.HideLoading();
                    if (connected)
                    {
                        this.joinedClanMenu.Show(false);
                    }
                    else
                    {
                        MatchmakingMenuManager.Instance.ShowError(Localization.Get("ERROR_SERVER"));
                    }
                }, true);
            }
            else
            {
                MatchmakingMenuManager.Instance.ShowLoading();
                GameManager.Instance.RealtimeNetworkState.mode = GameManager.RealTimeNetworkingInfo.Mode.Friend;

                ShadowRacerMatchMaker.Instance.ConnectToServer((connected) =>
                {
                    MatchmakingMenuManager.Instance.HideLoading();
                    if (connected)
                    {
                        this.notJoinedClanMenu.Show(false);
                    }
                    else
                    {
                        MatchmakingMenuManager.Instance.ShowError(Localization.Get("ERROR_SERVER"));
                    }
                }, true);
            }
        }
        else
        {
            // The callback stores the result and, on an OK status, calls this method again. That
            // second call takes the branch above only if parsing set gotClanResponse.
            HttpWebRequestSender.Instance.SendPostRequest("Userclans/myClan", "authkey=AUTH_TOKEN_PLACEHOLDER", this.OnClanExplicitResponse, false, true, HttpWebRequestSender.DefaultTimeOut);
        }
    }

    public void OnBackButton()
    {
        LevelChange.LoadLevelAsync("ClassicGarage", true, false);
    }

    public void OnLeaderBoardButton()
    {
        this.leaderBoardMenu.Show(false);
    }

    private void ShowChangeServerButton()
    {
        // Hidden by default. It becomes visible only when the region or IP check passes and the
        // server list holds more than one server for that region.
        this.ChangeServerButton.SetActive(false);
        if (CarsDataCollection.Region == ZenvoTor.Region.Iran || MyIP.IsFromIran)
        {
            if (NetworkingIpManager.ServerList != null && NetworkingIpManager.ServerList.iran.Length > 1)
            {
                this.ChangeServerButton.SetActive(true);
            }
        }
    }

    private CarData.Class SetPropertiesFromArena()
    {
        ArenaDB.Data arenaRow = arenaDb.GetArenaForTrophy(UserResource.Instance.Trophy);
        // The location and day enum names are stored as strings in the shared state.
        GameManager.Instance.RealtimeNetworkState.MapName = arenaRow.location.ToString();

        GameManager.Instance.RealtimeNetworkState.CoinAward = arenaRow.WinnerCoin;
        GameManager.Instance.RealtimeNetworkState.XpGain = arenaRow.WinnerXp;

        GameManager.Instance.IsTowWayGame = arenaRow.twoway;
        GameManager.Instance.DayState = arenaRow.day.ToString();
        GameManager.Instance.TrafficDensity = arenaRow.trafficDensity;
        return arenaRow.minimumCarClass;
    }

    private void UpdateOfficialUI()
    {
        ArenaDB.Data arenaRow = arenaDb.GetArenaForTrophy(UserResource.Instance.Trophy);

        // Dirt uses the desert texture. A location with no case keeps whatever texture and label
        // were already set.
        switch (arenaRow.location)
        {
            case ArenaDB.LocationType.Forest:
                LocationTextureSlot.mainTexture = ForestTexture;
                LocationLabel.text = Localization.Get("FOREST");
                break;
            case ArenaDB.LocationType.Dirt:
                LocationTextureSlot.mainTexture = DesertTexture;
                LocationLabel.text = Localization.Get("DIRT");
                break;
            case ArenaDB.LocationType.City:
				LocationTextureSlot.mainTexture = CityTexture;
                LocationLabel.text = Localization.Get("CITY");
                break;
            case ArenaDB.LocationType.Beach:
				LocationTextureSlot.mainTexture = BeachTexture;
                LocationLabel.text = Localization.Get("BEACH");
                break;
        }

        // Any day state other than Day shows the DAY_NIGHT text.
        DayStateLabel.text = arenaRow.day == ArenaDB.DayState.Day ? Localization.Get("DAY") : Localization.Get("DAY_NIGHT");
        XpLabel.text = arenaRow.WinnerXp.ToString();
        CoinLabel.text = arenaRow.WinnerCoin.ToString();
        trophyLabel.text = arenaRow.WinnerTrophy.ToString();
        TwoWayLabel.text = arenaRow.twoway ? Localization.Get("TWOWAY") : Localization.Get("ONEWAY");
        // The race time label always shows a fixed 180 seconds.
        timeLabel.text = 180.ToString () + "s";

        int arenaIndex = this.arenaDb.GetArenaIndex(arenaRow);
        // The arena index is zero-based, so the first arena is shown as 1.
        ArenaLabel.text = string.Format(Localization.Get("ARENA_NUM"), arenaIndex + 1);

        // The trophy bar gets both the current arena and the next one.
        this.trophyBar.SetUp(arenaRow, this.arenaDb.GetNextArena(arenaRow));
    }

    private void OnClanResponse(HttpPostResponseData response)
    {
        // Non-OK responses are ignored. The flag and the profile keep their previous values.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            try
            {
                Response r = JsonConvert.DeserializeObject<Response>(response.Response, JsonGlobalSetting.DefaultSetting);

                if (r.data != null)
                {
                    UserManager.Instance.userProfile.clanName = r.data.name;
                    UserManager.Instance.userProfile.clanId = r.data.clan_id;
                    UserManager.Instance.userProfile.clanFlag = r.data.flag;
                    UserManager.Instance.userProfile.clanUserId = r.data.userclan_id;
                    UserManager.Instance.userProfile.clanRole = r.data.role;
                    UserManager.Instance.userProfile.clanPassword = r.data.password;
                    // The user id from the response replaces the local profile id.
                    UserManager.Instance.userProfile.UserID = r.data.user_id;

                    // The last TeamCard.Data argument is always passed as 0 here.
                    GameManager.Instance.RealtimeNetworkState.myClan = new TeamCard.Data(r.data.clan_id, r.data.flag, r.data.name, r.data.description, r.data.member, r.data.trophy, r.data.require_trophy, r.data.password, 0);
                }
                else
                {
                    // A null data object means the user has no clan. The null name is what
                    // UpdateClanUI checks to hide the label and flag.
                    UserManager.Instance.userProfile.clanId = -1;
                    UserManager.Instance.userProfile.clanFlag = -1;
                    UserManager.Instance.userProfile.clanName = null;
                    GameManager.Instance.RealtimeNetworkState.myClan = null;
                }

                RandomOrManualMenu.gotClanResponse = true;

                // The profile is saved before the UI and the network player properties are
                // refreshed.
                UserManager.Instance.SaveToFile(false);

                this.UpdateClanUI();

                // RefreshPlayerProperties is called only when a network manager instance exists.
                if (RealTimeNetworkManager.Instance != null)
                {
                    RealTimeNetworkManager.Instance.RefreshPlayerProperties();
                }
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                Debug.LogError("Json Reader Exception: " + response.Response);
            }
        }
    }

    private void OnClanExplicitResponse(HttpPostResponseData response)
    {
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            this.OnClanResponse(response);
            this.OnClanButton();
        }
    }

    private void UpdateClanUI()
    {
        // A null clan name is the marker for having no clan. The flag texture is looked up only
        // when a name exists.
        if (UserManager.Instance.userProfile.clanName != null)
        {
            this.clanLabel.text = UserManager.Instance.userProfile.clanName;
			this.clanFlag.mainTexture = ClanFlagDB.Instance.GetFlag(UserManager.Instance.userProfile.clanFlag);
            
            this.clanLabel.enabled = true;
            this.clanFlag.enabled = true;
        }
        else
        {
            this.clanLabel.enabled = false;
            this.clanFlag.enabled = false;
        }
    }

    private void UpdateSelfUI()
    {
        this.avatarTexture.mainTexture = AvatarDB.Instance.GetAvatar(UserManager.Instance.userProfile.Avatar);
        this.usernameLabel.text = UserManager.Instance.userProfile.NickName;
    }

    private void SubmitTrophyLevelToServer()
    {
        // No callback is given, so the submit result is not handled here.
        SubmitTrophyLevelRequest request = new SubmitTrophyLevelRequest(null);
        request.SetDefaultData();
        request.Fire(true, true, HttpWebRequestSender.DefaultTimeOut);
    }

    #endregion
    
    #region Subclasses

    /// <summary>
    /// Newtonsoft fills these fields by matching JSON keys to the field names.
    /// </summary>
    public class Response
    {
        public string ok;
        public string message;
        public DataResp data;
    }

    public class DataResp
    {
        public long id;
        public long user_id;
        public long clan_id;
        public string role;
        public string name;
        public string description;
        public int flag;
        public long userclan_id;
        public int member;
        public int trophy;
        public int require_trophy;
        public string password;
    }
    
    #endregion
}
