/*
 * Builds a friend challenge and creates it on the server. ChallengeInfo collects the settings,
 * which each ToggleableString pushes in through OnDataChange. It also holds the participant IDs:
 * the local user first, then friends added or removed through OnUserStateChange. StartChallenge
 * checks classic cash against the entrance fee and posts the serialized settings. An OK reply
 * copies the settings into GameManager, withdraws the fee, starts the record timer and loads the
 * garage. A separate request fills the friends grid and the ID-to-avatar map used by the
 * participant slots.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

public class NewChallengeMenu : MonoBehaviour
{
    public UIGrid FriendsGrid;
    public GameObject FriendUIPrefab;
    public UILabel ParticipantsLabel;
    public UILabel PrizeLabel;

    public AvatarDB avatarDB;


    public UITexture[] SelectedAvatarsTextures;
    public Texture Emptyavatar;
    /// <summary>
    /// Settings and participants of the challenge being built; the whole object is serialized as
    /// the match data.
    /// </summary>
    private ChallengeInfo challengeState = new ChallengeInfo();
    public UIButton StartButton;
    public UILabel MoneyLabel;
    public GameObject ChooseFriendAlert;

    public InformivePopUp informivePopUp;

    /// <summary>
    /// Maps a user ID to an avatar key for drawing the participant slots. It starts with the local
    /// user's entry, and each listed friend is added later.
    /// </summary>
    private Dictionary<long, string> avatarsMap = new Dictionary<long, string>();

    [System.Serializable]
    public class ChallengeInfo
    {
        public string DayTime;
        public string Location;
        public int matchDuration;
        public int recordDuration;
        public safeInt entranceFee;
        public int trafficDensity;
        public string istwoway;  //True or false
        /// <summary>
        /// open and istwoway are kept as the strings taken directly from the option values.
        /// </summary>
        public string open = "true";
        /// <summary>
        /// Index 0 is the local user once the ID is known; friends follow in the order they were
        /// selected.
        /// </summary>
        public List<long> UserIds = new List<long>();
        public string nickname;

        public ChallengeInfo()
        {
        }
    }

    private void Start()
    {
        // With an unknown ID (-1), the local user is not in the list yet; OnGotUserID inserts it
        // at index 0 when the ID arrives.
        if (UserManager.Instance.userProfile.UserID != -1)
            challengeState.UserIds.Add(UserManager.Instance.userProfile.UserID);
        else
            HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/getUserId", "username=" + GameManager.Instance.UserName, OnGotUserID);

        avatarsMap.Add(UserManager.Instance.userProfile.UserID, UserManager.Instance.userProfile.Avatar);

        UpdateUI();
        RefreshFriends();
        UpdateStartButtonState();
        // Cash changes redraw the money label; OnDestroy removes this handler.
        ScoreManager.Instance.OnClassicCashChange += UpdateUI;
    }

    private void OnGotUserID(HttpPostResponseData response)
    {
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            var clan = JsonConvert.DeserializeObject<UserIdHandler.Response>(response.Response);
            UserManager.Instance.userProfile.UserID = clan.userId;
            UserManager.Instance.SaveToFile(false);
            // Insert rather than Add keeps the local user first, even if friends were already
            // chosen.
            challengeState.UserIds.Insert(0, UserManager.Instance.userProfile.UserID);
            UpdateUI();
            UpdateStartButtonState();
        }
    }

    private void OnDestroy()
    {
        ScoreManager.Instance.OnClassicCashChange -= UpdateUI;
    }

    public static NewChallengeMenu GetNewChallengeMenu()
    {
        return FindObjectOfType<NewChallengeMenu>();
    }

    public void BackButton()
    {
        LevelChange.LoadLevelAsync("ChallengeLevel", false);
    }

    public void RefreshFriends()
    {
        HttpWebRequestSender.Instance.SendPostRequest("friends/getFriends", "userId=" + GameManager.Instance.UserName, OnGetFriends);
    }

    public void StartChallenge()
    {
        // The fee is only checked here. It is withdrawn in OnMatchCreate, after the server
        // confirms the match.
        if (ScoreManager.Instance.userTotalClassicCash >= challengeState.entranceFee)
        {
            challengeState.nickname = UserManager.Instance.userProfile.NickName;
            var jsonString = JsonConvert.SerializeObject(challengeState, Formatting.None, JsonGlobalSetting.DefaultSetting);
            // The JSON is escaped because it is sent as the value of a form field.
            HttpWebRequestSender.Instance.SendPostRequest("matches/create", "matchData=" + Uri.EscapeDataString(jsonString), OnMatchCreate, false, true);
        }
        else
        {
            var box = EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"), Localization.Get("CASH"), EzMessageBox.ButtonsModes.YesNo, "icon-cash");
            box.OnResult = delegate(EzMessageBox.buttons buttonType)
            {
                switch (buttonType)
                {
                    case EzMessageBox.buttons.yesButton:
                        ShopMenu.Show("Coin");
                        break;
                    case EzMessageBox.buttons.noButton:
                        break;
                }
            };
        }
    }

    public void OnUserStateChange(long ID, bool selected)
    {
        if (selected)
        {
            // The Contains checks keep each ID in the list at most once, so repeated toggles
            // cannot raise the participant count.
            if (!challengeState.UserIds.Contains(ID))
            {
                challengeState.UserIds.Add(ID);
            }
        }
        else 
        {
            if (challengeState.UserIds.Contains(ID))
            {
                challengeState.UserIds.Remove(ID);
            }
        }
        UpdateUI();
        UpdateStartButtonState();
    }

    public void OnDataChange(ToggleableString.Type type, string value)
    {
        switch (type)
        {
            case ToggleableString.Type.DayNight:
                challengeState.DayTime = value;
                break;
            case ToggleableString.Type.Location:
                challengeState.Location = value;
                break;
            case ToggleableString.Type.MatchDuration:
                // int.Parse throws on any option value that is not an integer, so numeric settings
                // need plain integer values.
                challengeState.matchDuration = int.Parse(value);
                break;
            case ToggleableString.Type.RecordDuration:
                challengeState.recordDuration = int.Parse(value);
                break;
            case ToggleableString.Type.EntranceFee:
                challengeState.entranceFee = int.Parse(value);
                break;
            case ToggleableString.Type.TrafficDensity:
                challengeState.trafficDensity = int.Parse(value);
                break;
            case ToggleableString.Type.TwoWay:
                challengeState.istwoway = value;
                break;
            case ToggleableString.Type.Open:
                challengeState.open = value;
                break;
            
        }
        UpdateUI();
    }

    public void ShopCoinButton()
    {
        if (!LevelChange.isLoadingLevel)
            ShopMenu.Show("Coin");
    }

    public void OnFriendSlotClick(int index)
    {
        // Slot 0 is the local user, who has no entry in the friends grid.
        if(index == 0)
            return;
        
        if (index > 0 && index < challengeState.UserIds.Count)
        {
            FriendChoiceUnit[] F = FindObjectsOfType<FriendChoiceUnit>();
            
            Debug.Log("Index: " + index);
            Debug.Log("UserID: " + challengeState.UserIds[index]);
            
            // Finds the friend entry whose ID fills this slot, then scrolls the list to center on
            // it.
            FriendChoiceUnit FriendChoice = Array.Find(F, p => p.UserID == challengeState.UserIds[index]);
          
            FriendChoice.gameObject.AddComponent<CenterOnScrollView>().SetToCenter();
        }
    }

    public bool CanChooseAnotherFriend()
    {
        // The list contains the local user only once the ID is known, so the limits of 4 and 3
        // both allow at most three friends.
        bool result = challengeState.UserIds.Count < (UserManager.Instance.userProfile.UserID != -1 ? 4 : 3);
        if (!result)
        {
           informivePopUp.Show("FRIENDS_ERROR");
        }
        return result;
    }

    private void UpdateUI()
    {
        ParticipantsLabel.text = string.Format("{0}/4", challengeState.UserIds.Count);
        // The prize is 80% of all fees: for example, 3 participants at a fee of 1000 give 3 × 1000
        // × 0.8 = 2400, shown as 2,400.
        PrizeLabel.text = ((challengeState.UserIds.Count * challengeState.entranceFee) * 0.8f).ToString("#,0");
        MoneyLabel.text = ScoreManager.Instance.userTotalClassicCash.ToString("#,0");
        // The hint to pick a friend shows until there are at least 2 participants.
        ChooseFriendAlert.SetActive(!(challengeState.UserIds.Count >= 2));

        // Slot i shows participant i's avatar. It falls back to the empty texture when the slot is
        // unused or the ID has no known avatar.
        for (int i = 0; i < SelectedAvatarsTextures.Length; i++)
        {
            if (i < challengeState.UserIds.Count)
            {
                if (avatarsMap.ContainsKey(challengeState.UserIds[i]))
                    SelectedAvatarsTextures[i].mainTexture = avatarDB.GetAvatar(avatarsMap[challengeState.UserIds[i]]);
                else
                    SelectedAvatarsTextures[i].mainTexture = Emptyavatar;
            }
            else
            {
                SelectedAvatarsTextures[i].mainTexture = Emptyavatar;
            }
        }
    }

    private void UpdateStartButtonState()
    {
        // Starting needs the local ID from the server and at least one friend besides the local
        // user.
        StartButton.isEnabled = UserManager.Instance.userProfile.UserID != -1 && challengeState.UserIds.Count >= 2;
    }

    private void OnGetFriends(HttpPostResponseData response)
    {
        // FriendsGrid compares equal to null after the menu is destroyed, so a late reply is
        // dropped.
        if (FriendsGrid == null)
            return;

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            // The grid is cleared only after an OK reply, so a failed refresh keeps the old list.
            FriendsGrid.transform.ClearChildren();
            var friends = JsonConvert.DeserializeObject<FriendMenu.FriendResponse<FriendMenu.FriendGetUnit>>(response.Response);
            if (friends.status == "success")
            {
                bool havingFriend = false;
                for (int i = 0; i < friends.data.Length; i++)
                {
                    // Entries with state 0 are skipped: they get no unit and do not count as
                    // having a friend.
                    if(friends.data[i].state == 0)
                        continue;

                    havingFriend = true;

                    if (!avatarsMap.ContainsKey(friends.data[i].id))
                        avatarsMap.Add(friends.data[i].id, friends.data[i].avatar);

                    var obj = Instantiate(FriendUIPrefab);
                    obj.transform.SetParent(FriendsGrid.transform);
                    obj.transform.localScale = Vector3.one;
                    var component = obj.GetComponent<FriendChoiceUnit>();
                    component.Init(friends.data[i], avatarDB);
                }

                // With no usable friend, a popup offers to open the friend scene, and the grid is
                // not repositioned.
                if (!havingFriend)
                {
                    NotHavingFriend();
                    return;
                }

                FriendsGrid.repositionNow = true;
            }
        }
    }

    private void OnMatchCreate(HttpPostResponseData response)
    {
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            var info = JsonConvert.DeserializeObject<ChallengeCreatedData>(response.Response);

            GameManager.Instance.ChallengeId = info.data.matchId;

            GameManager.Instance.LocationName = challengeState.Location;
            GameManager.Instance.gameMode = GameMode.FriendPlay;
            GameManager.Instance.GameTime = challengeState.matchDuration;
            GameManager.Instance.DayState = challengeState.DayTime;
            GameManager.Instance.TrafficDensity = challengeState.trafficDensity;
            // The two-way flag is compared without regard to case, so both "True" and "true" turn
            // it on.
            GameManager.Instance.IsTowWayGame = challengeState.istwoway.ToLower() == "true";
            GameManager.Instance.currentMatch = null;

            // The fee leaves the classic cash only at this point, after the server has accepted
            // the match.
            ScoreManager.Instance.ClassicCashWithdrawing(challengeState.entranceFee);
            ChallengeTimeAgent.CreateAgent();
            // The agent is created first so that its Instance exists when counting starts.
            ChallengeTimeAgent.Instance.StartCounting(challengeState.recordDuration);
            LevelChange.LoadLevelAsync("ClassicGarage");
        }
    }

    private void NotHavingFriend()
    {
        informivePopUp.Show("NO_FRIEND", "FIND_FRIEND", delegate { LevelChange.LoadLevelAsync("FriendLevel"); });
    }

    /// <summary>
    /// Shape of the match-creation reply; only data.matchId is read from it.
    /// </summary>
    public class ChallengeCreatedData
    {
        public string ok;
        public string status;
        public Data data;

        public class Data
        {
            public long matchId;
        }
    }
}
