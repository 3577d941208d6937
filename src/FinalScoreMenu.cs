/*
 * Shows the end-of-run results screen. Awake wires ScoreManager callbacks for the end of a
 * high-score record and for the server's reply. Each enable after the first fills the statistic
 * cards and total score from ScoreManager's current classic stat and hides the ad objects. A
 * positive daily, weekly or total value in the server reply reveals a matching label. Coin totals
 * update through a particle that calls CoinTotal.UpdateText when it first reaches its target, and
 * SkipCounting jumps straight to the final values.
 */
using System;
using UnityEngine;

public class FinalScoreMenu : InGameMenuCommon
{
    [HeaderAttribute("Statistics Cards")]
    public ResultUnitItem TotalDistance;
    public ResultUnitItem Overtake;
    public ResultUnitItem OvertakeCombo;
    public ResultUnitItem Ziczac;
    public ResultUnitItem ZiczacCombo;
    public ResultUnitItem OppositeLine;
    public ResultUnitItem Highspeed;
    public ResultUnitItem TotalMoney;
    [Space]
    public GameObject CoinParticlePrefab;
    public Transform ParticleFirstPosition;
    public Transform ParticleX2FirstPosition;
    public Transform ParticleTarget;
    public OpenShopMenu CoinTotal;
    [Space]
    public ResultUnitCountAnimation TotalScore;


    public UILabel improvment;
    public GameObject RecordHighScore;
    public GameObject PaperFall;
    public GameObject AdsRootObj;
    public GameObject Adstarget;
    public GameObject watchedContainer;
    public GameObject WorldScore;

    bool ShownPaper;
    bool FirstTimeEnabled = true;

    /// <summary>
    /// The first call only clears FirstTimeEnabled. The cards are filled and the ad objects hidden
    /// from the second activation onward.
    /// </summary>
    private void OnEnable()
    {
        if (FirstTimeEnabled)
        {
            FirstTimeEnabled = false;
            return;
        }

        UpdateTextFilds();
        AdsRootObj.SetActive(false);
        Adstarget.SetActive(false);
    }

    /// <summary>
    /// Skip fills every card with its final value and shows the coin total without a particle.
    /// UpdateTextFilds also bypasses the high-score check when skipping.
    /// </summary>
    public void SkipCounting()
    {
        UpdateTextFilds(true);
        ShowTotalCoinEffect(true);
    }

    void Awake()
    {
        // Plain assignment replaces whatever delegates these two ScoreManager fields already held
        // instead of adding to them.
        ScoreManager.Instance.OnHighScoreRecordEnd = OnHighScoreRecord;
        ScoreManager.Instance.OnServerResponse = ShowServerResponse;
        WorldScore.SetActive(false);
    }

    void ShowServerResponse(HttpPostResponseData Data)
    {
        // Unity's overloaded equality makes this == null true once the component has been
        // destroyed but the callback still runs.
        if (this == null || improvment == null)
        {
            // weired intermittent bag
            return;
        }

        // Only an OK status is handled; any other status returns with nothing shown.
        if (Data.StatusCode == System.Net.HttpStatusCode.OK)
        {
            ServerImprovmentResponse recieved;

            try
            {
                // Malformed JSON logs a warning and returns before any label changes.
                recieved = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerImprovmentResponse>(Data.Response);
            }
            catch
            {
                Debug.LogWarning("JSON desrialization error: in final score menu : " + Data.Response);
                return;
            }

            if (recieved.HighscoreNew != null)
            {
                // HighscoreNew holds a second JSON document as a string, so it is parsed again
                // here, outside the try block.
                ServerHighScore score = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerHighScore>(recieved.HighscoreNew);

                // Each positive field sets the child label of the same name under improvment and
                // shows both it and improvment. A zero or negative value leaves that label as it
                // was.
                if (score.daily > 0)
                {
                    UILabel NewVal = improvment.transform.Find("daily").GetComponent<UILabel>();
                    NewVal.text = score.daily.ToString();
                    improvment.gameObject.SetActive(true);
                    NewVal.gameObject.SetActive(true);
                }

                if (score.weekly > 0)
                {
                    UILabel NewVal = improvment.transform.Find("weekly").GetComponent<UILabel>();
                    NewVal.text = score.weekly.ToString();
                    improvment.gameObject.SetActive(true);
                    NewVal.gameObject.SetActive(true);

                }

                if (score.total > 0)
                {
                    UILabel NewVal = improvment.transform.Find("total").GetComponent<UILabel>();
                    NewVal.text = score.total.ToString();
                    improvment.gameObject.SetActive(true);
                    NewVal.gameObject.SetActive(true);

                }
            }
        }
    }

    /// <summary>
    /// With Skip, CoinTotal's coroutines are stopped and counting is turned off, so UpdateText
    /// shows the total at once. Otherwise a coin particle is spawned under this menu at
    /// ParticleFirstPosition and sent to ParticleTarget, and the label updates on its first
    /// arrival.
    /// </summary>
    public void ShowTotalCoinEffect(bool Skip = false)
    {
        if (Skip)
        {
            CoinTotal.StopAllCoroutines();
            CoinTotal.countToNewValue = false;
            CoinTotal.UpdateText();
            return;
        }

        GameObject instance = Instantiate(CoinParticlePrefab);
        instance.transform.parent = transform;
        instance.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(CoinTotal.UpdateText);
        instance.transform.position = ParticleFirstPosition.position;
        instance.GetComponent<ParticleAttractor>().Target = ParticleTarget;
    }

    /// <summary>
    /// Same flow as ShowTotalCoinEffect, but it starts from ParticleX2FirstPosition and turns
    /// counting on with zero delay. Its skip path does not stop CoinTotal's coroutines.
    /// </summary>
    public void ShowTotalCoinAfterAdv(bool Skip = false)
    {
        if (Skip)
        {
            CoinTotal.countToNewValue = false;
            CoinTotal.UpdateText();
            return;
        }

        CoinTotal.countToNewValue = true;
        CoinTotal.delay = 0;

        GameObject instance = Instantiate(CoinParticlePrefab);
        instance.transform.parent = transform;
        instance.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(CoinTotal.UpdateText);
        instance.transform.position = ParticleX2FirstPosition.position;
        instance.GetComponent<ParticleAttractor>().Target = ParticleTarget;
    }

    void OnDestroy()
    {
        ScoreManager.Instance.OnHighScoreRecordEnd -= OnHighScoreRecord;
    }

    /// <summary>
    /// ShownPaper makes this menu instance create PaperFall at most once, even if the event fires
    /// repeatedly.
    /// </summary>
    void OnHighScoreRecord()
    {
        if (PaperFall != null && !ShownPaper)
        {
            Instantiate(PaperFall);
            ShownPaper = true;
        }
    }

    /// <summary>
    /// Formats are fixed by the format strings. A distance of 3.5 gives "3.50Km", and a time of 7
    /// gives "7.0s". Skip is passed through to every card.
    /// </summary>
    void UpdateTextFilds(bool Skip = false)
    {
        CurrentClassicStat CurrentStat = ScoreManager.Instance.currentClassicStat;

        TotalDistance.Set(CurrentStat.HighSpeedDistanceAmount.ToString("0.00") + "Km", CurrentStat.DistanceMoney, Skip);
        Overtake.Set(CurrentStat.OverTakeAmount.ToString(), CurrentStat.OverTakeMoney, Skip);
        OvertakeCombo.Set(CurrentStat.OverTakeComboAmount.ToString(), CurrentStat.OverTakeComboMoney, Skip);
        Ziczac.Set(CurrentStat.ZicZacAmount.ToString(), CurrentStat.ZicZacMoney, Skip);
        ZiczacCombo.Set(CurrentStat.ZicZacComboAmount.ToString(), CurrentStat.ZicZacComboMoney, Skip);
        Highspeed.Set(CurrentStat.KeepAbove100KmhAmount.ToString("0.0") + "s", CurrentStat.KeepAbove100KmhMoney, Skip);
        OppositeLine.Set(CurrentStat.OppositLineAmount.ToString("0.0") + "s", CurrentStat.OppositLineMoney, Skip);

        // The total card has no amount text, only the money value.
        TotalMoney.Set(string.Empty, CurrentStat.TotalMoney, Skip);

        TotalScore.Set(CurrentStat.TotalScore, Skip);

        // CalcHighScore runs only on the non-skip path, so a skipped refresh leaves
        // RecordHighScore as the previous call set it.
        if (RecordHighScore != null && !Skip)
        {
            ScoreManager.Instance.CalcHighScore();

            if (ScoreManager.Instance.IsHighScored)
                RecordHighScore.SetActive(true);
            else
                RecordHighScore.SetActive(false);
        }
    }

    void WatchedTheAdd()
    {
        // The label shows twice LastGottenClassicMoney, so 150 displays "300". The cash added
        // below is the single LastGottenClassicMoney amount.
        float Amount = ((float)GameManager.Instance.LastGottenClassicMoney) * 2;
        watchedContainer.transform.Find("Amount").GetComponent<UILabel>().text = Amount.ToString("0");


        watchedContainer.SetActive(true);

        AdsRootObj.SetActive(false);

        CoinTotal.delay = 0.7f;

        ScoreManager.Instance.IncUserClassicCash(GameManager.Instance.LastGottenClassicMoney);


        // The analytics event is logged only when an AnalyticsIntegration instance exists.
        if (AnalyticsIntegration.Instance != null)
            AnalyticsIntegration.Instance.LogCustomEvent("VideoAd", new System.Collections.Generic.Dictionary<string, object>()
                {
                    { "Context", "Double-Coin-At-End"  }
                }
            );

    }

    public void OnAdsClick()
    {
    }

    /// <summary>
    /// Shape of the server reply. HighscoreNew carries the nested JSON that is read into
    /// ServerHighScore.
    /// </summary>
    public class ServerImprovmentResponse
    {
        public int ok;
        public string data;
        public string HighscoreNew;
    }

    public class ServerHighScore
    {
        public int daily;
        public int monthly;
        public int weekly;
        public int total;
    }

}
