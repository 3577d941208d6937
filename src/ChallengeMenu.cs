/*
 * Drives the challenge screen: it shows the player's classic cash and builds one card per match
 * returned by the server. Start subscribes LerpMoney to the score manager's cash-change event and
 * OnDestroy removes it. RefreshChallenges posts to one of two endpoints depending on FromOpens,
 * and OnGotChallenges rebuilds the grid from the JSON reply. Card scripts call back into this menu
 * to claim awards, add friends or report a full or already-joined match. Scene changes go through
 * LevelChange, and static fields on FriendMenu carry the return scene and target user into the
 * friend scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ChallengeMenu : MonoBehaviour
{
    public GameObject FriendPrefab;
    public GameObject ChallengeCardPrefab;
    public GameObject RewardEffectObject;
    public GameObject NoChallengeObject;
    public GameObject FailedLoadingState;
    
    public UILabel CashLabel;
    public UIGrid ChallengeGrid;
    public AvatarDB avatarDb;
    public YesNoPopUp yesNoPopUp;
    public InformivePopUp informive;
    public UIToggle FriendToggle;
    /// <summary>
    /// Selects the endpoint: true requests open matches, false requests the user's own matches.
    /// Start resets it to false, so the menu always opens on the user's list.
    /// </summary>
    bool FromOpens;
    void Start()
    {
        ScoreManager.Instance.OnClassicCashChange += LerpMoney;
        UpdateUI();
        FromOpens = false;
        RefreshChallenges();
    }

    private void OnDestroy()
    {
        ScoreManager.Instance.OnClassicCashChange -= LerpMoney;
    }

    public void FriendsButton()
    {
        FriendMenu.PreviousLevel = LevelChange.loadedLevelName;
        FriendMenu.UserIdToSearch = -1;
        LevelChange.LoadLevelAsync("FriendLevel", updateProgress: false, showLoadingScreen: false);
    }

    public void BackButton()
    {
        LevelChange.LoadLevelAsync("KnockoutModeSelect", updateProgress: true, showLoadingScreen: false);
    }

    public void NewChallengeButton()
    {
        LevelChange.LoadLevelAsync("NewChallengeLevel", updateProgress: true, showLoadingScreen: false);
    }

    public void UpdateUI()
    {
        // The "#,0" format groups thousands and drops decimals, so 1234567 shows as "1,234,567".
        // LerpMoney later parses this text back as the animation's starting value.
        CashLabel.text = ScoreManager.Instance.userTotalClassicCash.ToString("#,0");
    }

    public void RefreshChallenges()
    {
        if (FromOpens)
            HttpWebRequestSender.Instance.SendPostRequest("participants/openmatch", "salamsdasasdasfqwegfb",
                OnGotChallenges, false, true, HttpWebRequestSender.DefaultTimeOut);
        else
            HttpWebRequestSender.Instance.SendPostRequest("participants/usermatch", "salamsdasasdasfqwegfb",
                OnGotChallenges, false, true, HttpWebRequestSender.DefaultTimeOut);
    }

    /// <summary>
    /// Switches to the open-match list and always reloads, even when that list is already showing.
    /// </summary>
    public void SetOpenState()
    {
        FromOpens = true;
        RefreshChallenges();
    }


    public void SetFriendState()
    {
        // Acts only when leaving the open list: it sets the friend toggle to match and reloads. If
        // the user list is already showing, it does nothing and sends no request.
        if (FromOpens)
        {
            FriendToggle.value = true;
            FromOpens = false;
            RefreshChallenges();
        }
    }
    /// <summary>
    /// Posts the claim and calls OnClaimSuccess only when the reply is HTTP 200 with "ok" equal to
    /// "1". The coins granted come from the reply's "award" field, not from entranceFee. A 200
    /// reply without that flag reloads the list, and any other status code is ignored.
    /// </summary>
    public void ClaimAward(long matchId, int entranceFee, Action OnClaimSuccess)
    {
        HttpWebRequestSender.Instance.SendPostRequest("matches/claimaward", $"matchId={matchId}&entranceFee={entranceFee}",response =>
        {
            if (response.StatusCode == 200)
            {
                var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Response);
                if (data.ContainsKey("ok") && data["ok"] == "1")
                {
                    ItemMaster.GiveCoin(int.Parse(data["award"]));
                    OnClaimSuccess();
                    // The reward effect is parented under this menu, and GameManager.Resume runs
                    // only when an effect prefab is assigned.
                    if (RewardEffectObject != null)
                    {
                        var obj = Instantiate(RewardEffectObject);
                        obj.transform.SetParent(transform);
                        GameManager.Instance.Resume();
                    }
                }
                else
                {
                    RefreshChallenges();
                }
            }
        }, false, true, HttpWebRequestSender.DefaultTimeOut);
    }

    /// <summary>
    /// Asks for confirmation using the localized ADD_FRIEND_QUESTION template filled with the
    /// nickname. On yes, it stores the id in FriendMenu.UserIdToSearch, so the friend scene starts
    /// with a search for that user.
    /// </summary>
    public void AddFriend(long friendUserId, string friendNickName)
    {
        var yesTemplate = Localization.dictionary["ADD_FRIEND_QUESTION"][Localization.languageIndex];

        yesNoPopUp.Show(string.Format(yesTemplate, friendNickName),()=>
            {
                FriendMenu.UserIdToSearch = friendUserId;
                LevelChange.LoadLevelAsync("FriendLevel",true,true);
            },
            yesNoPopUp.Close);
    }

    public void OnCapacityFull()
    {
        informive.Show("CAPACITY_FULL");
        RefreshChallenges();
    }

    /// <summary>
    /// Goes back to the user's own list, because the player is already in that match.
    /// </summary>
    public void OnAlreadyJoined()
    {
        informive.Show("ALREADY_JOINED");
        SetFriendState();
    }
    void OnGotChallenges(HttpPostResponseData response)
    {
        // The grid is cleared before the status check, so old cards never remain after a failed or
        // unparsable reply.
        TransformHelper.ClearChildren(ChallengeGrid.transform);
        if (response.StatusCode == 200)
        {
            FailedLoadingState.SetActive(false);
            ResponseData ResponseObject;
            try
            {
                ResponseObject = JsonConvert.DeserializeObject<ResponseData>(response.Response, JsonGlobalSetting.DefaultSetting);
            }
            catch (Exception e)
            {
                // When the reply cannot be parsed, the empty-state object is shown instead of the
                // error state, and the method stops before the user id is read.
                TransformHelper.ClearChildren(ChallengeGrid.transform);
                NoChallengeObject.SetActive(true);
                Debug.LogError($"Could not parse: {response.Response}");
                Debug.LogError(e.Message);
                return;
            }

            // A local user id of -1 means it is unknown. It is then filled from the reply's
            // myUserId and saved, so later requests such as GetPendings send a real id.
            if (UserManager.Instance.userProfile.UserID == -1)
            {
                UserManager.Instance.userProfile.UserID = ResponseObject.myUserId;
                UserManager.Instance.SaveToFile();
            }

            TransformHelper.ClearChildren(ChallengeGrid.transform);
            // A null or empty userMatch array shows the empty-state object, and the loop condition
            // below also guards against null.
            NoChallengeObject.SetActive(ResponseObject.userMatch == null || ResponseObject.userMatch.Length <= 0);
            for (int i = 0; ResponseObject.userMatch != null && i < ResponseObject.userMatch.Length; i++)
            {
                var ChallengeObject  = Instantiate(ChallengeCardPrefab);
                // The name shrinks as the id grows. For example, id 5 gives
                // "Challenge9223372036854775802".
                ChallengeObject.gameObject.name = "Challenge"+(long.MaxValue - ResponseObject.userMatch[i].id);
                ChallengeObject.transform.SetParent(ChallengeGrid.transform);
                ChallengeObject.transform.localScale = Vector3.one;
                ChallengeObject.transform.localPosition = Vector3.zero;
                var script = ChallengeObject.GetComponent<ChallengeCard>();
                script.FrinedPrefab = FriendPrefab;
                script.Init(ResponseObject.userMatch[i],avatarDb);
            }
            ChallengeGrid.repositionNow = true;
            // Resets the grid's x and z to 0 and keeps its y scroll position.
            ChallengeGrid.transform.localPosition = new Vector3(
                0f,
                ChallengeGrid.transform.localPosition.y,
                0f);
        }
        else
        {
            // A non-200 reply hides the empty-state object and shows the failed-loading object
            // instead.
            NoChallengeObject.SetActive(false);
            TransformHelper.ClearChildren(ChallengeGrid.transform);
            FailedLoadingState.SetActive(true);
        }
        
    }

    /// <summary>
    /// Starts the animation from the number currently on the label and ends at the new total.
    /// </summary>
    void LerpMoney()
    {
        var min = float.Parse(CashLabel.text);
        var max = ScoreManager.Instance.userTotalClassicCash;
        StartCoroutine(LerpingMoney(min, max));
    }

    IEnumerator LerpingMoney(float a, float b)
    {
        float t = 0;
        if (GetComponent<AudioSource>() != null) GetComponent<AudioSource>().Play();
        while (t < 1)
        {
            CashLabel.text = Mathf.Lerp(a, b, t).ToString("#,0");
            // t advances by unscaled time, so the count takes about one real second even if
            // timeScale is 0. The label is then set to the current total, in case it changed
            // during the animation.
            t = Mathf.MoveTowards(t, 1, Time.unscaledDeltaTime);
            yield return null;
        }

        if (GetComponent<AudioSource>() != null) GetComponent<AudioSource>().Stop();
        CashLabel.text = ScoreManager.Instance.userTotalClassicCash.ToString("#,0");
    }

    public class MatchData
    {
        /// <summary>
        /// Stays at -2 when the JSON has no useridcreator field.
        /// </summary>
        public long useridcreator=-2;
        public long id;
        public string daytime;
        public int matchduration;
        public float recordduration;
        public safeInt entrancefee;
        public int state;
        public int trafficdensity;
        public string location;
        public bool istwoway;
        public int rematch;
        public bool open;
        public PartcipandtData[] Participants;
    }

    public class PartcipandtData
    {
        public long user_id;
        public string nickname;
        public int avatar;
        public int? highestrecord;
        public int accepted;
    }

    /// <summary>
    /// Shape of the challenge-list reply: myUserId fills in a missing local id, and userMatch
    /// drives the cards.
    /// </summary>
    public class ResponseData
    {
        public string ok;
        public long myUserId;
        public MatchData[] userMatch;
    }
}
