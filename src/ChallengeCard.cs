using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One challenge in the challenge list: its players with their best records, the time left to
/// take part and the entrance fee. While it runs the player can play it; once it is over the award
/// can be claimed.
/// </summary>
public class ChallengeCard : MonoBehaviour
{
    /// <summary>
    /// Records are taken until this many seconds before the end, as ChallengeTimeAgent counts.
    /// </summary>
    const float HttpDelay = 10f;

    [HideInInspector]
    public GameObject FrinedPrefab;

    public UIGrid FriendsGrid;
    public UILabel TimeLabel;
    public UILabel EntranceFeeLabel;
    public UILabel LocationLabel;
    public GameObject PlayButton;
    public GameObject ClaimButton;

    ChallengeMenu.MatchData data;
    float remaining;

    public void Init(ChallengeMenu.MatchData data, AvatarDB avatarDb)
    {
        this.data = data;
        remaining = data.recordduration - HttpDelay;
        float bestScore;
        GenerateFriends(data.Participants, avatarDb, FriendsGrid.transform, FrinedPrefab, data, out bestScore);
        FriendsGrid.repositionNow = true;
        EntranceFeeLabel.text = ((int)data.entrancefee).ToString("#,0");
        LocationLabel.text = data.location;
        UpdateState();

        // A record the end screen could not send (kept by ChallengeRecordsRecovery, -1 when none) is sent again.
        float unsent = ChallengeRecordsRecovery.Instance.GetUnsubmittedRecord(data.id);
        if (unsent >= 0)
            HttpWebRequestSender.Instance.SendPostRequest("Matchrecords/submitrecord", "match_id=" + data.id + "&record=" + unsent + "&nickName=" + Uri.EscapeDataString(UserManager.Instance.userProfile.NickName ?? ""),
                OnUnsubmittedRecordSent, true, true);
    }

    void OnUnsubmittedRecordSent(HttpPostResponseData response)
    {
        if (response.StatusCode != 200)
            return;
        var reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Response);
        if (reply.ContainsKey("ok") && reply["ok"] == "1")
            ChallengeRecordsRecovery.Instance.DeleteRecord(data.id);
    }

    void Update()
    {
        if (data == null || remaining <= 0)
            return;
        // Unscaled, like the challenge clocks elsewhere.
        remaining -= Time.unscaledDeltaTime;
        if (remaining <= 0)
            UpdateState();
        else
            TimeLabel.text = FormatTime(remaining);
    }

    void UpdateState()
    {
        bool running = remaining > 0;
        PlayButton.SetActive(running);
        ClaimButton.SetActive(!running);
        TimeLabel.text = running ? FormatTime(remaining) : Localization.Get("CHALLENGE_OVER");
    }

    /// <summary>
    /// Copies the match into GameManager and goes to the garage. The fee is paid when the player
    /// first takes part: on a pending invitation or an open match they are not in yet.
    /// </summary>
    public void OnPlayButton()
    {
        ChallengeMenu.PartcipandtData me = data.Participants == null ? null :
            Array.Find(data.Participants, p => p.user_id == UserManager.Instance.userProfile.UserID);
        if (me == null || me.accepted == 0)
        {
            if (ScoreManager.Instance.userTotalClassicCash < (int)data.entrancefee)
            {
                EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"));
                return;
            }
            ScoreManager.Instance.ClassicCashWithdrawing((int)data.entrancefee);
        }

        GameManager.Instance.ChallengeId = data.id;
        GameManager.Instance.LocationName = data.location;
        GameManager.Instance.gameMode = GameMode.FriendPlay;
        GameManager.Instance.GameTime = data.matchduration;
        GameManager.Instance.DayState = data.daytime;
        GameManager.Instance.TrafficDensity = data.trafficdensity;
        GameManager.Instance.IsTowWayGame = data.istwoway;
        GameManager.Instance.currentMatch = data;

        ChallengeTimeAgent.CreateAgent();
        ChallengeTimeAgent.Instance.StartCounting(data.recordduration);
        LevelChange.LoadLevelAsync("ClassicGarage");
    }

    public void OnClaimButton()
    {
        ChallengeMenu menu = FindObjectOfType<ChallengeMenu>();
        menu.ClaimAward(data.id, (int)data.entrancefee, () => ClaimButton.SetActive(false));
    }

    /// <summary>
    /// One view per participant under parent; the best record is marked with the medal and the
    /// match's creator with the border. bestScore is that best record, 0 when nobody has one.
    /// </summary>
    public static void GenerateFriends(ChallengeMenu.PartcipandtData[] participants, AvatarDB avatarDb, Transform parent, GameObject friendPrefab, ChallengeMenu.MatchData match, out float bestScore)
    {
        bestScore = 0;
        if (participants == null)
            return;

        // Strictly greater, so on a tie the first listed keeps the medal; -2 matches nobody.
        long bestUserId = -2;
        for (int i = 0; i < participants.Length; i++)
        {
            if (participants[i].highestrecord.HasValue && participants[i].highestrecord.Value > bestScore)
            {
                bestScore = participants[i].highestrecord.Value;
                bestUserId = participants[i].user_id;
            }
        }

        for (int i = 0; i < participants.Length; i++)
        {
            GameObject obj = Instantiate(friendPrefab);
            obj.transform.SetParent(parent);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            FriendViewScripts view = obj.GetComponent<FriendViewScripts>();
            view.Init(participants[i], avatarDb, participants[i].user_id == bestUserId);
            if (match != null && participants[i].user_id == match.useridcreator)
                view.ShowBorder();
        }
    }

    /// <summary>
    /// Hours, minutes and seconds, e.g. 3725.4 seconds gives "01:02:05"; negative times read as
    /// zero.
    /// </summary>
    public static string FormatTime(float seconds)
    {
        TimeSpan span = TimeSpan.FromSeconds(Mathf.Max(0f, seconds));
        return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }
}
