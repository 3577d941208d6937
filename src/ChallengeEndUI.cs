/*
 * End-of-round screen for an online challenge match. OnGameEnd runs once: it pauses the game,
 * captures and shows the score, stores it for recovery, then requests the match from the server.
 * OnGotMatchInfo rebuilds the participant grid, starts the remaining-time countdown and calls
 * SubmitRecord. SubmitRecord posts the score only if it beats the player's previous best and
 * enough time remains. On success the submit reply leads through OnSubmittingEnd to Effects, which
 * re-sorts participants and plays the best-record effects; the state field decides which roots
 * UpdateUI shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UIExtensions;
using Newtonsoft.Json;
using System;
using System.Linq;
public class ChallengeEndUI : MonoBehaviour 
{
    private enum State
    {
        submittingToServer,
        GettingMatchInfo,
        FailedSubmitting,
        JobEndedSuccessfully
    }

    /// <summary>
    /// Starts as GettingMatchInfo. Each server call and reply sets it and then calls UpdateUI.
    /// </summary>
    private State state = State.GettingMatchInfo;

    public GameObject PaperFall;

    public GameObject ToServerStateRoot;
    public GameObject FailedStateRoot;
    public GameObject ButtonsRoot;
    public GameObject MatchRootObj;
    public GameObject EndedObj;

    public UILabel RecordLabel;
    public UILabel timeLabel;
    public AudioSource LerpAudio;

    public UIExtensions.Grid FriendsGrid;
    public GameObject FriendPrefab;
    public AvatarDB avatarDb;

    public UIButton RematchButton;
    public UIButton GarageUIButton;

    public InformivePopUp informivePopUp;


    bool GotMatchData = false;
    bool DoneJob = false;
    /// <summary>
    /// Set after a confirmed submit. A later match refresh, such as one from a notification, then
    /// skips resubmitting and only re-checks the best-record effects.
    /// </summary>
    bool HasSubmittedRecord = false;

    ChallengeMenu.MatchData data;

    /// <summary>
    /// Spawned by OnBestRecord, and destroyed when a refresh shows another participant holds the
    /// best record.
    /// </summary>
    GameObject PaperFallInstance;
    safeFloat Score;

    public AudioSource FireWorkAudio;

    void OnEnable()
    {
        UpdateUI();
    }
    /// <summary>
    /// Removes OnGameEnd from ChallengeTimeAgent's OnTimeOver, so the event does not call a
    /// destroyed screen.
    /// </summary>
    void OnDestroy()
    {
        if (ChallengeTimeAgent.Instance != null)
        {
            ChallengeTimeAgent.Instance.OnTimeOver -= OnGameEnd;
        }
    }
    public void OnGameEnd()
    {
        // Guards against a second call, such as a repeated time-over event.
        if (DoneJob)
        {
            return;
        }
        DoneJob = true;
        GameManager.Instance.Pause();
        MenuManager.Instance.Show("ChallengeEndUI");

        // The score is taken before SaveAndResetClassicParams runs on the classic stats.
        Score = ScoreManager.Instance.currentClassicStat.TotalScore;

        SetRecord((float)Score);


        ScoreManager.Instance.SaveAndResetClassicParams();
        // Stored under the challenge ID in the recovery store. It is deleted once the server
        // accepts the record or no submit is needed.
        ChallengeRecordsRecovery.Instance.AddRecord(GameManager.Instance.ChallengeId, (float)Score);
        state = State.GettingMatchInfo;
        var listener = FindObjectOfType<NotificationListener>();
        if (listener != null)
        {
            // Points the notification listener at GetMatchInfo, creating the delegate if there is
            // none, so a notification fetches the match again.
            if (listener.OnNotification == null)
            {
                listener.OnNotification = new EventDelegate(GetMatchInfo);
            }
            else
            {
                listener.OnNotification.Set(this, "GetMatchInfo");
            }
        }
        GetMatchInfo();
    }
    /// <summary>
    /// Success switches to the match view and then runs Effects; failure shows the retry buttons.
    /// </summary>
    public void OnSubmittingEnd(bool success)
    {
        if (success)
        {
            state = State.JobEndedSuccessfully;
        }
        else
        {
            state = State.FailedSubmitting;
        }
        UpdateUI();
        if (success)
        {
            Effects();
        }
    }
    public void SetRecord(float RecordValue)
    {
        RecordLabel.text = RecordValue.ToString("#,0");
    }
    /// <summary>
    /// Repeats the step that failed: fetching the match when no match data is held, otherwise
    /// submitting the record.
    /// </summary>
    public void RetryButton()
    {
        if (!GotMatchData)
        {
            state = State.GettingMatchInfo;
            GetMatchInfo();
        }
        else
        {
            state = State.submittingToServer;
            SubmitRecord();
        }
        UpdateUI();
    }

    /// <summary>
    /// Each navigation button ignores clicks while a level is loading.
    /// </summary>
    public void MenuButton()
    {
        if (LevelChange.isLoadingLevel)
        {
            return;
        }
        // Resumes the game that OnGameEnd paused before leaving.
        GameManager.Instance.Resume();
        LevelChange.LoadLevelAsync("MainMenu", false);
    }
    public void GarageButton()
    {
        if (LevelChange.isLoadingLevel)
        {
            return;
        }
        GameManager.Instance.Resume();
        LevelChange.LoadLevelAsync("ClassicGarage", true);
    }
    public void RetryLevelButton()
    {
        if (LevelChange.isLoadingLevel)
        {
            return;
        }
        LevelChange.LoadLevelAsync("TestLevel", true);
    }

    public void ListLevelButton()
    {
        if (LevelChange.isLoadingLevel)
        {
            return;
        }
        GameManager.Instance.Resume();

        LevelChange.LoadLevelAsync("ChallengeLevel", true);
    }
    /// <summary>
    /// Posts the challenge ID to the match endpoint; OnGotMatchInfo handles the reply.
    /// </summary>
    void GetMatchInfo()
    {
        state = State.GettingMatchInfo;

        HttpWebRequestSender.Instance.SendPostRequest("matches/getMatchById", "matchId=" + GameManager.Instance.ChallengeId,
            OnGotMatchInfo, true);

        UpdateUI();
    }
    void SubmitRecord()
    {
        if (data == null)
        {
            UnityEngine.Debug.LogError("This Can't happen cause we just got MatchData");
        }
        // Finds the player's own entry by user ID. If it is missing, the score is submitted
        // anyway.
        var part = System.Array.Find(data.Participants, (p) => p.user_id == UserManager.Instance.userProfile.UserID);
        bool needToSubmit = false;
        if (part == null)
        {
            UnityEngine.Debug.LogError("This is an impossible case!");
            needToSubmit = true;
        }
        else
        {
            // Submits only when there is no previous record or the new score is higher. An equal
            // score is not sent.
            needToSubmit = (part.highestrecord == null || part.highestrecord < (float)Score);

        }
        // Fewer than 10 seconds of match time counts as expired, e.g. a recordduration of 8 gives
        // -2. Nothing is sent, and Score falls back to the player's server record.
        if (data.recordduration - 10 < 0)
        {
            needToSubmit = false;
            OnSubmitRecordTimeFailed();
        }
        if (needToSubmit)
        {
            // The nickname is URL-escaped, and a null nickname is sent as an empty string.
            HttpWebRequestSender.Instance.SendPostRequest("Matchrecords/submitrecord", "match_id=" + GameManager.Instance.ChallengeId + "&record=" + Score + "&nickName=" + Uri.EscapeDataString(UserManager.Instance.userProfile.NickName ?? ""),
            OnSubmitRecord, true, true);
        }
        else
        {
            // With nothing to send, the recovery copy is dropped and the screen goes straight to
            // success.
            ChallengeRecordsRecovery.Instance.DeleteRecord(GameManager.Instance.ChallengeId);
            state = State.JobEndedSuccessfully;
            GameManager.Instance.currentMatch = data;
            UpdateUI();
        }

    }
    void UpdateUI()
    {
        // Hides every root first, then enables only the ones for the current state. Both
        // server-wait states share the same panel.
        MatchRootObj.SetActive(false);
        ToServerStateRoot.SetActive(false);
        ButtonsRoot.SetActive(false);
        MatchRootObj.SetActive(false);
        FailedStateRoot.SetActive(false);

        switch (state)
        {
            case State.submittingToServer:
                ToServerStateRoot.SetActive(true);
                break;
            case State.GettingMatchInfo:
                ToServerStateRoot.SetActive(true);
                break;
            case State.FailedSubmitting:
                ButtonsRoot.SetActive(true);
                FailedStateRoot.SetActive(true);
                break;
            case State.JobEndedSuccessfully:

                ButtonsRoot.SetActive(true);
                MatchRootObj.SetActive(true);

                break;
            default:
                break;
        }

    }
    void OnGotMatchInfo(HttpPostResponseData Response)
    {
        // On a 200 reply the match replaces GameManager's current match, and the participant grid
        // is rebuilt from scratch.
        if (Response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            float tmp;
            data = JsonConvert.DeserializeObject<ChallengeMenu.MatchData>(Response.Response, JsonGlobalSetting.DefaultSetting);
            GameManager.Instance.currentMatch = data;
            TransformHelper.ClearChildren(FriendsGrid.transform);
            ChallengeCard.GenerateFriends(data.Participants, avatarDb, FriendsGrid.transform, FriendPrefab, data, out tmp);
            FriendsGrid.Reposition(false);

            // Restarting the countdown keeps two coroutines from lowering recordduration at once
            // when the match is fetched again.
            StopAllCoroutines();
            StartCoroutine(ShowingTime());

            // The first fetch submits the record. A later fetch after a successful submit only
            // updates the best-record effects.
            if (!HasSubmittedRecord)
            {
                state = State.submittingToServer;
                SubmitRecord();
            }
            else
            {
                state = State.JobEndedSuccessfully;
                UpdateBestScoredEffects();
            }
        }
        else
        {
            // Any reply other than 200 shows the retry state.
            state = State.FailedSubmitting;
        }

        UpdateUI();
    }
    void OnSubmitRecord(HttpPostResponseData response)
    {
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Response);
            // Success needs a 200 reply whose JSON has "ok" equal to "1"; anything else counts as
            // failure.
            if (data.ContainsKey("ok") && data["ok"].ToLower() == "1")
            {
                HasSubmittedRecord = true;
                ChallengeRecordsRecovery.Instance.DeleteRecord(GameManager.Instance.ChallengeId);
                // A timepass of "1" is handled like expired time: Score reverts to the player's
                // stored best before the success path runs.
                if (data.ContainsKey("timepass") && data["timepass"] == "1")
                {
                    OnSubmitRecordTimeFailed();
                }
                OnSubmittingEnd(true);

            }
            else
            {
                OnSubmittingEnd(false);
            }
        }
        else
        {
            OnSubmittingEnd(false);
        }
    }
    /// <summary>
    /// Replaces Score with the player's best record from the server, or 0 if there is none, and
    /// shows the time-over popup.
    /// </summary>
    void OnSubmitRecordTimeFailed()
    {
        var part = System.Array.Find(data.Participants, (p) => p.user_id == UserManager.Instance.userProfile.UserID);

        if (part.highestrecord != null)
        {
            Score = part.highestrecord.Value;
        }
        else
        {
            Score = 0f;
        }
        informivePopUp.Show("TIME_OVER_RECORD");
    }
    /// <summary>
    /// Animates the player's label only when the score improved or no record existed, then raises
    /// the stored best to the new score.
    /// </summary>
    void Effects()
    {
        var me = System.Array.Find(data.Participants, (p) => p.user_id == UserManager.Instance.userProfile.UserID);


        var views = FindObjectsOfType<FriendViewScripts>();
        var moi = System.Array.Find(views, (p) => p.UserId == me.user_id);

        if (me.highestrecord != null)
        {
            if ((float)Score > me.highestrecord)
            {
                moi.AnimateScoreTo((float)Score, 0.6f, LerpAudio);
            }
            me.highestrecord = (int)Mathf.Max((float)me.highestrecord, (float)Score);
        }
        else
        {
            moi.AnimateScoreTo((float)Score, 0.6f, LerpAudio);
            me.highestrecord = (int)(float)Score;
        }
        // Sorts ascending by best record, with no record counting as -1. For example, 500, none,
        // 300 becomes none, 300, 500.
        System.Array.Sort(data.Participants, new Comparison<ChallengeMenu.PartcipandtData>((a, b) =>
        {
            int aScore = -1, bScore = -1;
            if (a.highestrecord != null)
                aScore = (int)a.highestrecord;
            if (b.highestrecord != null)
                bScore = (int)b.highestrecord;
            return (aScore) - (bScore);
        }));

        GameManager.Instance.currentMatch = data;
        // The best is the first participant whose record is strictly above 0, so a tie keeps the
        // earlier entry in sorted order. A value of -2 means there is no best.
        float bestScore = 0.0f;
        long bestScoreUserId = -2;
        for (int i = 0; i < data.Participants.Length; i++)
        {
            if (data.Participants[i].highestrecord != null && data.Participants[i].highestrecord > bestScore)
            {
                bestScore = (float)data.Participants[i].highestrecord;
                bestScoreUserId = data.Participants[i].user_id;
            }
        }

        // Each view is initialised again and moved to its participant's sorted index, and then the
        // grid animates over 1.5 seconds.
        for (int i = 0; i < views.Length; i++)
        {
            var p = System.Array.Find(data.Participants, (_p) => _p.user_id == views[i].UserId);
            views[i].Init(p, avatarDb, p.user_id == bestScoreUserId);
            int index = Array.IndexOf(data.Participants, p);
            views[i].transform.SetSiblingIndex(index);
        }
        FriendsGrid.RepositionSmooth(1.5f);
        if (bestScoreUserId == UserManager.Instance.userProfile.UserID)
        {
            OnBestRecord();
        }
    }
    struct Key
    {
        public long UserId;
        public long Index;
    }

    void OnBestRecord()
    {
        PaperFallInstance = Instantiate(PaperFall);
        FireWorkAudio.Play();
    }

    /// <summary>
    /// After a refresh, stops the best-record effects if the player no longer holds the top record.
    /// </summary>
    void UpdateBestScoredEffects()
    {
        float maxscore = 0.0f;
        long bestScoreUserId = -2;
        for (int i = 0; i < data.Participants.Length; i++)
        {
            if (data.Participants[i].highestrecord != null && data.Participants[i].highestrecord > maxscore)
            {
                maxscore = (float)data.Participants[i].highestrecord;
                bestScoreUserId = data.Participants[i].user_id;
            }
        }
        if (bestScoreUserId != UserManager.Instance.userProfile.UserID)
        {
            if (PaperFallInstance != null)
                Destroy(PaperFallInstance);
            FireWorkAudio.Stop();
        }
    }

    /// <summary>
    /// Counts down recordduration minus a 10-second margin using unscaled time, so it runs whatever
    /// Time.timeScale is; 25 seconds remaining shows 15. It lowers data.recordduration itself, and
    /// SubmitRecord checks that value later.
    /// </summary>
    IEnumerator ShowingTime()
    {
        var label = this.timeLabel;
        label.color = Color.white;
        while (data != null && (data.recordduration - 10 > 0f))
        {
            label.enabled = true;
            timeLabel.text = ChallengeCard.FormatTime(data.recordduration - 10);
            data.recordduration -= Time.unscaledDeltaTime;
            yield return null;
        }
        // When time runs out, the timer is hidden, the ended text is shown, and the rematch and
        // garage buttons are removed.
        yield return null;
        label.enabled = false;
        EndedObj.SetActive(true);
        timeLabel.text = Localization.dictionary["CHALLENGE_OVER"][Localization.languageIndex];
        RematchButton.gameObject.SetActive(false);
        GarageUIButton.gameObject.SetActive(false);
    }
}
