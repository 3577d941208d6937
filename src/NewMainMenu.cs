/*
 * Runs the main menu screen and routes button presses to scenes, sub-panels and server requests.
 * On startup it checks the ban flag, syncs the signed-in account, may open the daily reward panel
 * and resolves the player's arena from the trophy count. Values that other scenes leave in
 * LevelChange.Bag choose which panel opens when the menu gets focus. Opening a sub-panel raises
 * the pressed button's widget order by 101 and keeps that button in lastButton. When the menu
 * regains focus, the order is lowered by 101 again. Tournament and news state is shared through
 * static fields such as TournamentLogic.rewardTournamentData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using System;
using ZenvoTor;

public class NewMainMenu : MenuControlBase
{
    [SerializeField]
    ArenaDB arenaDb;

    // Use this for initialization
    void Awake()
    {

        // Reads the ban flag saved in the stored profile. afterSync can set or clear it again
        // later from the server reply.
        if (UserManager.Instance.userProfile.isBanned)
        {
            ShowBannedMessage();
        }
    }

    private EzMessageBox bannedMessage;

    void Start()
    {
        // Only reads GameManager.Instance and discards the string.
        GameManager.Instance.ToString();

        CheckUserAccount();


        // The daily reward check runs only once a nickname exists. A profile without one is sent
        // to EditProfile by CheckUserAccount instead.
        if (!string.IsNullOrEmpty(UserManager.Instance.userProfile.NickName))
        {
            // If the synced reward is available, the callback opens DailyAwardPanel, passing false
            // to Show.
            rewardTime.SyncWithServerTime(true,(bool Available)=> {
                
                if (Available)
                    DailyAwardPanel.Show(false);
             });
            
        }


        // Any value stored under the "leaderboard" key triggers the leaderboard flow; only the
        // key's presence is tested.
        if (LevelChange.Bag != null)
            if (LevelChange.Bag.ContainsKey("leaderboard"))
            {
                LeaderBoardButton();
            }


        // Looks up the arena for the current trophy count once, at startup.
        arena = arenaDb.GetArenaForTrophy(UserResource.Instance.Trophy);
        // Passing true also collects cards on inactive children. AchievementsButton later searches
        // this array.
        achievementCards =AchievementGrid.GetComponentsInChildren<AchievementCard>(true);
    }
    ArenaDB.Data arena;

    /// <summary>
    /// Runs each time the menu gets focus. The "MenuToOpen" value decides which sub-menu opens
    /// directly: "Single", "Tournament" or "Multiplayer". Any other value opens nothing.
    /// </summary>
    void OnPanelGetFocus()
    {
        if (LevelChange.Bag != null && LevelChange.Bag.ContainsKey("MenuToOpen"))
        {
            if ((string)LevelChange.Bag["MenuToOpen"] == "Single")
            {
                SinglePlayerMenu.Show(true);
            }
            else if ((string)LevelChange.Bag["MenuToOpen"] == "Tournament")
            {
                // The special tournament data is refreshed first. The multiplayer menu is then
                // shown without animation, and the tournament flow runs on top of it.
                tournamentLogic.UpdateSpecialTournament(() =>
                {
                    ShowMultiplayerMenu(true);
                    TournamentButton();
                });
            }
            else if ((string)LevelChange.Bag["MenuToOpen"] == "Multiplayer")
            {
                ShowMultiplayerMenu(true);
            }

            // The key is reset to an empty string rather than removed. Because empty matches no
            // branch, later focus events open nothing.
            LevelChange.Bag["MenuToOpen"] = string.Empty;
        }
    }

    /// <summary>
    /// Undoes the +101 order that the button handlers add, once the menu's focus animation ends.
    /// lastButton can be null here, for example when TournamentButton ran from OnPanelGetFocus with
    /// no current button.
    /// </summary>
    protected override void OnGetFoucusAnimationEnd()
    {
        if (lastButton != null && lastButton.GetComponent<ChangeWidgetOrder>() != null)
        {
            lastButton.GetComponent<ChangeWidgetOrder>().AddOrder(-101);
            if (lastButton.GetComponent<AwardButton>())
                lastButton.GetComponent<AwardButton>().CheckForVideoAvailable();
        }
    }


    public GameObject MaskMenuObj;
    public MenuControlBase SinglePlayerMenu;
    public MenuControlBase AchievementsPanel;
    public MenuControlBase LeaderBoardPanel;
    public MenuControlBase SettingMenu;
    public MenuControlBase MultiPlayerMenu;
    public MenuControlBase TournamentPanel;
    public RealRewardTournamnetRankPanel RewardTournamentPanel;
    public MenuControlBase EditProfile;
    public MenuControlBase AwardsPanel;
    public MenuControlBase DailyAwardPanel;
    public GameObject AchievmentNotClaim;
    public GameObject AchievementGrid;
    public RewardTime rewardTime;
    public MenuControlBase loadingPanel;
    public UIButton SettingButtonObj;
    public UITweener SingleButtonTweener; 
    public TournamentLogic tournamentLogic;

    private UIButton lastButton;
    
    #region public functions

    #region buttons functions

    #region singlePlayer

    
    public void SinglePlayerButton()
    {
        SceneManager.LoadScene("ClassicGarage");
    }
    /// <summary>
    /// Lowest experience level that may enter tournaments; level 1 players get the NOT_ENOUGH_LEVEL
    /// message.
    /// </summary>
    safeInt minLevelForTournament = 2;
    /// <summary>
    /// Chains three async steps: the special tournament update, then a POST for reward tournament
    /// data, then a panel refresh. TournamentPanel is shown only when the POST returns OK. Any
    /// other status shows nothing.
    /// </summary>
    public void TournamentButton()
    {
        lastButton = UIButton.current;

        if (ExperienceManager.Instance.GetLevel() >= minLevelForTournament)
        {
            // Schedules the weekend notifications on every eligible press, independent of the
            // request below.
            SetTournamentNotification();

            tournamentLogic.UpdateSpecialTournament(() =>
            {
                HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/getRewardTournamentData", " ",
                (responce) =>
                {
                    if (responce.StatusCode == HttpStatusCode.OK)
                    {
                        // Stores the result in a static field, which SetTournamentNotification
                        // also reads.
                        TournamentLogic.rewardTournamentData = JsonConvert.DeserializeObject<RewardTournamentData>(responce.Response, JsonGlobalSetting.DefaultSetting);
                        tournamentLogic.UpdateRealRewardTournament();
                        // The button is raised only after the data arrives, so a failed request
                        // leaves the widget order unchanged.
                        if (lastButton != null && lastButton.GetComponent<ChangeWidgetOrder>() != null)
                        {
                            lastButton.GetComponent<ChangeWidgetOrder>().AddOrder(101);
                            lastButton.GetComponent<UITweener>().PlayForwardGroup();
                        }
                        TournamentPanel.Show();
                    }
                }, false, true);
            });

            


            
        }
        else
        {
            EzMessageBox mBox = EzMessageBox.Show(Localization.Get("NOT_ENOUGH_LEVEL"), string.Empty, EzMessageBox.ButtonsModes.OkOnly);
            // The OK branch is empty, so any button only closes the box.
            mBox.OnResult = (buttonType) =>
            {
                if (buttonType == EzMessageBox.buttons.okButton)
                {
                    
                }
            };
        }

        
    }

    /// <summary>
    /// Asks the server for the time, then schedules two local notifications at 08:00 on upcoming
    /// weekend days. The delay is measured from the shifted server time. If the request fails,
    /// nothing is scheduled.
    /// </summary>
    void SetTournamentNotification()
    {
        new TimeRequest(( status,  responce) => { if (status == HttpStatusCode.OK) {

                int NotifNextFridayID = 2324873;
                int NotifNextSaturdayID = 2373234;
                // Shifts the server time forward by 3 hours 30 minutes. Every day and hour
                // computed below uses this shifted time.
                DateTime serverTime = responce.time + ( new TimeSpan(3, 30, 0));

                if(CarsDataCollection.Region == Region.Iran)
                {
                    // Counts the days until the next Friday, modulo 7. Example: on a Wednesday
                    // (3), (5 - 3 + 7) % 7 = 2.
                    int days_to_next_fri = (((int)DayOfWeek.Friday - (int)serverTime.DayOfWeek + 7) % 7);
                    // A result of 0 means today is already Friday. It becomes 7, so the
                    // notification always lands on a later week day, never today.
                    days_to_next_fri = days_to_next_fri == 0 ? 7 : days_to_next_fri;


                    int days_to_next_sat= (((int)DayOfWeek.Saturday - (int)serverTime.DayOfWeek + 7) % 7);
                    days_to_next_sat = days_to_next_sat == 0 ? 7 : days_to_next_sat;


                    // Removes the hours and minutes, adds the day count, then adds 8 hours.
                    // Example: Wednesday 14:20 with 2 days gives Friday 08:00 plus any leftover
                    // seconds.
                    DateTime nextFriday = serverTime.AddHours(-serverTime.Hour).AddMinutes(-serverTime.Minute).AddDays(days_to_next_fri).AddHours(8);
                    DateTime nextSaturday = serverTime.AddHours(-serverTime.Hour).AddMinutes(-serverTime.Minute).AddDays(days_to_next_sat).AddHours(8);


                    // The tag includes the day name, so the two notifications carry different
                    // tags. Each also has a fixed id.
                    SetNotification(Localization.Get("SPECIAL_TOURNAMENTS"), Localization.Get("WEEKEND_TOURNAMENT_NOTIFICATION"), "WEEKEND_TOURNAMENT_NOTIFICATION" + DayOfWeek.Friday, NotifNextFridayID, (long)((nextFriday - serverTime).TotalMilliseconds));
                    SetNotification(Localization.Get("SPECIAL_TOURNAMENTS"), Localization.Get("WEEKEND_TOURNAMENT_NOTIFICATION"), "WEEKEND_TOURNAMENT_NOTIFICATION" + DayOfWeek.Saturday, NotifNextSaturdayID, (long)((nextSaturday - serverTime).TotalMilliseconds));

                    if (TournamentLogic.rewardTournamentData != null && TournamentLogic.rewardTournamentData.aciveState != RewardTournamentData.State.disable && serverTime.Hour <18)
                    {
                        TimeSpan RealTournamentRemainTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 18, 0, 0) - serverTime;
                    }
                }
                if (CarsDataCollection.Region == Region.International)
                {
                    // This branch uses Saturday and Sunday as targets while reusing the Friday and
                    // Saturday variable names and ids. Example: on a Saturday the count is 0, so
                    // it becomes 7, the following Saturday.
                    int days_to_next_fri = (((int)DayOfWeek.Saturday - (int)serverTime.DayOfWeek + 7) % 7);
                    days_to_next_fri = days_to_next_fri == 0 ? 7 : days_to_next_fri;


                    int days_to_next_sat = (((int)DayOfWeek.Sunday - (int)serverTime.DayOfWeek + 7) % 7);
                    days_to_next_sat = days_to_next_sat == 0 ? 7 : days_to_next_sat;


                    DateTime nextFriday = serverTime.AddHours(-serverTime.Hour).AddMinutes(-serverTime.Minute).AddDays(days_to_next_fri).AddHours(8);
                    DateTime nextSaturday = serverTime.AddHours(-serverTime.Hour).AddMinutes(-serverTime.Minute).AddDays(days_to_next_sat).AddHours(8);


                    SetNotification(Localization.Get("SPECIAL_TOURNAMENTS"), Localization.Get("WEEKEND_TOURNAMENT_NOTIFICATION"), "WEEKEND_TOURNAMENT_NOTIFICATION" + DayOfWeek.Saturday, NotifNextFridayID, (long)((nextFriday - serverTime).TotalMilliseconds));
                    SetNotification(Localization.Get("SPECIAL_TOURNAMENTS"), Localization.Get("WEEKEND_TOURNAMENT_NOTIFICATION"), "WEEKEND_TOURNAMENT_NOTIFICATION" + DayOfWeek.Sunday, NotifNextSaturdayID, (long)((nextSaturday - serverTime).TotalMilliseconds));
                }

            } }).Fire(false);

    }

    void SetNotification(string Title, string Message, string NotifTag, int id, long DelayMs)
    {
        AndroidHelper.Instance.ShowNotificationWithDelay(Title, Message, NotifTag, id, DelayMs);
    }

    #endregion
    
    public void ArenaButton()
    {
        // Sets the mode on the GameManager singleton before the load, so the next scene reads
        // Arena realtime mode.
        GameManager.Instance.gameMode = GameMode.RealtimeNetwork;
        GameManager.Instance.realTimeMode = RealTimeMode.Arena;

        LevelChange.LoadLevelAsync("ClassicGarage", true, false);
    }

    #region multiplayer

    /// <summary>
    /// Only offers to open the full-version link; this button does not open multiplayer.
    /// </summary>
    public void MultiPlayerButton()
    {
        var mBox = EzMessageBox.Show(Localization.Get("DownLoadFullVersion"), Localization.Get("FullVersion"), EzMessageBox.ButtonsModes.OkCancel);
        mBox.OnResult = (button) => {
            if (button == EzMessageBox.buttons.okButton)
            {
                Application.OpenURL(ChooseLoginMethod.FullLinkURL);
            }
        };
    }

    public void ShowMultiplayerMenu(bool ignoreAnimation = false)
    {
        MultiPlayerMenu.Show(ignoreAnimation);
        // Plays the single player button tween forward alongside the multiplayer menu.
        SingleButtonTweener.PlayForward();
    }



    #endregion

    #region settings

    public void SettingButton()
    {

        lastButton = UIButton.current;
        UIButton.current.GetComponent<ChangeWidgetOrder>().AddOrder(101);
        UIButton.current.GetComponent<UITweener>().PlayForwardGroup();

        SettingMenu.Show();
    }

    /// <summary>
    /// Same as SettingButton, but passes "login" = "true" in the data given to Show.
    /// LeaderBoardButton uses it to open settings for sign-in.
    /// </summary>
    void SettingButtonWithLogin()
    {

        lastButton = UIButton.current;
        UIButton.current.GetComponent<ChangeWidgetOrder>().AddOrder(101);
        UIButton.current.GetComponent<UITweener>().PlayForwardGroup();

        SettingMenu.Show(new Dictionary<string, object>
        {
            {"login","true" }
        });
    }

    #endregion

    public void RealRewardTournamentButton()
    {
        // The pressed button is captured now because the response arrives later. By then
        // UIButton.current may refer to something else.
        var button = UIButton.current;
        // Sends the user id and, on OK, fills the ranking panel from the JSON reply. The raise and
        // lastButton are set only on success.
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/getTournamnetInfo",
                "userId="+ UserManager.Instance.userProfile.UserID, (result) => {

                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        lastButton = button;
                        button.GetComponent<ChangeWidgetOrder>().AddOrder(101);
                        button.GetComponent<UITweener>().PlayForwardGroup();
                        RewardTournamentPanel.SetRankingData(JsonConvert.DeserializeObject<RealRewardTournamentRankingData>(result.Response));
                        RewardTournamentPanel.Show();
                    }
                    
        });
    }

    public void AwardsButton()
    {
        lastButton = UIButton.current;
        UIButton.current.GetComponent<ChangeWidgetOrder>().AddOrder(101);
        UIButton.current.GetComponent<UITweener>().PlayForwardGroup();

        AwardsPanel.Show();
    }

    public void EditProfileButton()
    {
        // The null check lets code call this without a button press, as CheckUserAccount does for
        // users who are not signed in. In that case no widget order is changed.
        if (UIButton.current != null)
        {
            lastButton = UIButton.current;
            UIButton.current.GetComponent<ChangeWidgetOrder>().AddOrder(101);
            UIButton.current.GetComponent<UITweener>().PlayForwardGroup();
        }

        EditProfile.Show();
    }

    /// <summary>
    /// Advances cyclically through NotClaimedCards and centers that card in its scroll view.
    /// Example with 3 cards: index 2 wraps to 0.
    /// </summary>
    void NextNotClaimedCard()
    {
        if (NotClaimedCards.Count < 1)
            return;

        CurrentNotClaimedIndex++;
        if (CurrentNotClaimedIndex >= NotClaimedCards.Count)
            CurrentNotClaimedIndex = 0;

        NotClaimedCards[CurrentNotClaimedIndex].SetToCenter();
    }

    /// <summary>
    /// Kept between presses, while the card list is rebuilt each time. With the default 0, the
    /// first press centers card 1 when there are two or more cards.
    /// </summary>
    int CurrentNotClaimedIndex;

    public void AchievementsButton()
    {

        // A second press while the panel already has focus does not reopen it. Instead it jumps to
        // the next achievement card whose type appears in the not-claimed list.
        if (AchievementsPanel.IsFoucused)
        {
            if (Achievements.Instance != null)
            {
                List < Achievements.NotificationType> notClaimedList = Achievements.Instance.GetFirstNotClaimedType();
                if (notClaimedList.Count > 0)
                {
                    NotClaimedCards.Clear();


                    foreach (AchievementCard card in achievementCards)
                    {
                        foreach (Achievements.NotificationType notClaimed in notClaimedList)
                        {
                            if (card.type == notClaimed)
                            {
                                NotClaimedCards.Add(card.GetComponent<CenterOnScrollView>());
                                // Each card is added at most once, even if its type matches more
                                // than one entry.
                                break;
                            }
                        }
                    }
                
                
                    NextNotClaimedCard();
                }

            }
        }
        else
        {
            lastButton = UIButton.current;
            UIButton.current.GetComponent<ChangeWidgetOrder>().AddOrder(101);
            UIButton.current.GetComponent<UITweener>().PlayForwardGroup();

            AchievementsPanel.Show();
        }
        
    }

    List<CenterOnScrollView> NotClaimedCards =new List<CenterOnScrollView>();

    public void DailyRewardButton()
    {
        lastButton = UIButton.current;
        UIButton.current.GetComponent<UITweener>().PlayForwardGroup();

        // Unlike Start, this opens the panel whatever Available reports.
        rewardTime.SyncWithServerTime(false, (bool Available )=> DailyAwardPanel.Show());
    }

    /// <summary>
    /// Signed-in players get the platform leaderboard UI directly. Others are asked to sign in, and
    /// OK routes them to the settings panel in login mode.
    /// </summary>
    public void LeaderBoardButton()
    {
        lastButton = UIButton.current;

        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            var mbox = EzMessageBox.Show(Localization.Get("SIGN_IN_GOOGLE"), string.Empty, EzMessageBox.ButtonsModes.OkCancel);
            mbox.OnResult = (b)=> {

                if (b == EzMessageBox.buttons.okButton)
                {
                    mbox.Close(false);

                    // SettingButtonWithLogin reads UIButton.current, so it is pointed at the
                    // settings button first. The raise and tween then apply to that button.
                    UIButton.current = SettingButtonObj;
                    SettingButtonWithLogin();
                }
            };
        }
    }

    #endregion

    #endregion

    AchievementCard[] achievementCards;

    public void FriendsButton()
    {
        GameManager.Instance.gameMode = GameMode.FriendPlay;
        // -1 is passed as the user id to search, and the current level name is kept in
        // PreviousLevel for FriendMenu.
        FriendMenu.UserIdToSearch = -1;
        FriendMenu.PreviousLevel = LevelChange.loadedLevelName;
       
        LevelChange.LoadLevelAsync("FriendLevel",true,false);
    }

    public void OnEnable()
    {
        if (Achievements.Instance != null)
        {
            // The badge is hidden first and shown only for a non-zero count, so a zero result
            // hides it again.
            Achievements.Instance.GetNotClaimedCount((count) =>
            {
                AchievmentNotClaim.SetActive(false);
                if (count != 0)
                {
                    AchievmentNotClaim.SetActive(true);
                    AchievmentNotClaim.GetComponentInChildren<UILabel>().text = count.ToString();
                }
            });
        }
    }

    public void Update()
    {
        // Escape shows the exit prompt only while this menu is the focused one, so presses while a
        // sub-panel is in front are ignored here.
        if (Input.GetKeyDown(KeyCode.Escape) && this == MenuControlBase.CurrentFocusedMenu)
        {
            var mBox = EzMessageBox.Show(Localization.Get("DOYOUWANTTOLEAVEGAME"), Localization.Get("EXIT"), EzMessageBox.ButtonsModes.YesNo);
            mBox.OnResult = (x) => 
            {
                switch (x)
                {
                    case EzMessageBox.buttons.yesButton:
                        Application.Quit();
                        break;
                    case EzMessageBox.buttons.noButton:
                        break;
                    default:
                        break;
                }
            };
        }
    }

    #region private functions

    /// <summary>
    /// Signed-in players get a file sync, whose reply goes to afterSync, and a nickname/avatar
    /// request. Other players are sent straight to the profile editor.
    /// </summary>
    void CheckUserAccount()
    {
        if (UserManager.Instance.IsSignedin)
        {
            // Sync login players files no matter they login or not, This is the case when player uninstall game and downloaded again 
            FileHelper.SynkFileWithServer(afterSync);

            // Every Time player open app we should update login time and device info in server

            new ChangeNicknameRequest()
                .SetData(UserManager.Instance.userProfile.NickName, UserManager.Instance.userProfile.Avatar)
                .Fire(true);
        }
        else
            EditProfileButton();
    }

    /// <summary>
    /// The guard keeps more than one ban dialog from appearing, whether the flag is set in Awake or
    /// from afterSync.
    /// </summary>
    void ShowBannedMessage()
    {
        if (bannedMessage != null) return;

        // Yes wipes local data and requests an unban. No or any other result quits the app.
        bannedMessage = EzMessageBox.Show(Localization.Get("ACOUNT_BAN"), Localization.Get("BANNED_TITLE"), EzMessageBox.ButtonsModes.YesNo,"attention");
        bannedMessage.OnResult = (buttonType) =>
        {

            if (buttonType == EzMessageBox.buttons.yesButton)
            {
                // Local data is cleared and written out, and both singleton groups are refreshed,
                // before the unban request is sent.
                FileHelper.ClearData();
                
                FileHelper.WriteToDisk(true);

                DataBasedSingleton.UpdateSingletons();
                MonoBehaviourSingleton.UpdateSingletons();
                HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/unban",
                                                              "username=" + GameManager.Instance.UserName,
                                                              result =>
                                                              {
                                                                  if (result.StatusCode == HttpStatusCode.OK)
                                                                  {
                                                                      // After an OK unban, a loading overlay is created
                                                                      // and the main menu scene reloads after a 3 second
                                                                      // delay.
                                                                      Instantiate(Resources.Load("Prefabs/LoadingUI"));
                                                                      StartCoroutine( LoadMainMenuWithDelay());
                                                                  }
                                                              });
            }
            else
            {
                Application.Quit();
            }
        };

        // Replaces the No button's localization key so that it shows the EXIT text.
        bannedMessage.NoButton.GetComponentInChildren<UILocalize>().key = "EXIT";
    }

    private System.Collections.IEnumerator LoadMainMenuWithDelay()
    {
        yield return new WaitForSeconds(3);
        LevelChange.LoadLevel("MainMenu");
    }

    void afterSync(HttpPostResponseData Data)
    {
        // Unity's overloaded equality makes this true once the component is destroyed, so a reply
        // that arrives after leaving the scene is ignored.
        if (this == null) return;

        if (Data.StatusCode == HttpStatusCode.OK)
        {
            Dictionary<string, string> data = JsonConvert.DeserializeObject<Dictionary<string, string>>(Data.Response);


            // Only the presence of the "banned" key counts; its value is not read. Either way the
            // flag is saved so the next Awake sees it.
            if (data != null && data.ContainsKey("banned"))
            {
                UserManager.Instance.userProfile.isBanned = true;
                UserManager.Instance.SaveToFile(false);
                ShowBannedMessage();
            }
            else
            {
                UserManager.Instance.userProfile.isBanned = false;
                UserManager.Instance.SaveToFile(false);
                // A dialog already open from a stale saved flag is closed once the server reports
                // no ban.
                if (bannedMessage != null)
                    bannedMessage.Close(true);
            }
        }
    }

    /// <summary>
    /// Calls a Java method named "shareText" on the current Unity activity, passing the three
    /// strings.
    /// </summary>
    void AndroidShare(string Subject, string Text, string ChooserTitle)
    {
        AndroidJavaClass AJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject AJO = AJC.GetStatic<AndroidJavaObject>("currentActivity");
        AJO.Call("shareText", Subject, Text, ChooserTitle);
    }



    #endregion
}
