/*
 * Offers a reward button that unlocks a fixed number of hours after the last claim, measured
 * against server time from TimeRequest and persisted to a per-class file. Start loads the saved
 * claim time and asks the server; the reply either enables the button or starts a local countdown
 * that refreshes the label every minute and asks the server again when it runs out. Claiming
 * rechecks server time before granting, saving and restarting the countdown. Subclasses override
 * the award, file name, delay and notification scheduling.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimelyAward : MonoBehaviour, IEzSaver
{
    public UILabel timeLabel;
    public UIButton button;
    public UITweener clamingTween;

    [Header("Effects")]
    public InvokeJob ClaimSoundEffect;
    public InvokeJob ClaimParticleEffect;
    EzShakeCamera ClaimShakeCamera;

    private class Data
    {
        /// <summary>
        /// The default DateTime marks a never-claimed record; the first server reply replaces it
        /// with the current server time.
        /// </summary>
        public DateTime lastGottenTime = new DateTime();
    }
    private Data data;
    bool isActive;
    public OpenShopMenu GemTotal;
    public Transform GemParticleTarget;
    public GameObject GemParticlePrefab;
    public safeInt gemCount = 2;
    public UITweener GemTotalTweener;
    void Start()
    {
        ClaimShakeCamera = FindObjectOfType<EzShakeCamera>();
        data = this.ReadFromFile<Data>(GetFileName());

        Disable();
        StopCounting();
        RefreshServerTime();
    }

    void OnDestroy()
    {
        if (timeRequest != null)
        {
            timeRequest.Cancel();
        }
    }

    #region Update logic
    TimeRequest timeRequest;
    void RefreshServerTime()
    {
        timeRequest = new TimeRequest((code, severTime) =>
        {
            // Unity's == reports a destroyed component as null, so the reply is ignored once this
            // object is gone.
            if (this == null)
                return;
            timeRequest = null;
            if (code == System.Net.HttpStatusCode.OK)
            {
                // On first run the clock starts now, so the first award arrives only after one
                // full delay.
                if (data.lastGottenTime == new DateTime())
                {
                    data.lastGottenTime = severTime.time;
                    SaveData();
                    Disable();
                    StartCounting(TimeSpan.FromHours(GetDelayInHour()));
                }
                else
                {
                    TimeSpan elapsedTime = severTime.time - data.lastGottenTime;
                    // With the 6-hour delay, a claim 4 hours ago leaves a 2-hour countdown and one
                    // 7 hours ago enables the button; non-OK replies leave the button and
                    // countdown as they were.
                    if (elapsedTime.TotalHours > GetDelayInHour())
                    {
                        StopCounting();
                        Enable();
                    }
                    else
                    {
                        Disable();
                        StartCounting(TimeSpan.FromHours(GetDelayInHour()) - elapsedTime);
                    }
                }
            }
        }).Fire(false, true, HttpWebRequestSender.DefaultTimeOut) as TimeRequest;
    }
    void Disable()
    {
        isActive = false;
        button.isEnabled = isActive;
        clamingTween.enabled = false;
        // Sample(0) snaps the pulse tween back to its start pose while the button is disabled.
        clamingTween.Sample(0, false);
    }
    void Enable()
    {
        isActive = true;
        button.isEnabled = isActive;
        clamingTween.tweenFactor = 0;
        clamingTween.PlayForward();
    }

    void SaveData()
    {
        this.WriteToFile(data, GetFileName());
    }
    #endregion


    #region Timing
    DateTime startingCountTime;
    protected TimeSpan remainingTime;
    void StartCounting(TimeSpan remainingTime)
    {
        StopCounting();

        this.remainingTime = remainingTime;
        startingCountTime = DateTime.Now;

        timeLabel.enabled = true;

        UpdateTime();
        // After the immediate update the label refreshes every 60 seconds, until CancelInvoke in
        // StopCounting or UpdateTime ends it.
        InvokeRepeating("UpdateTime", 60, 60);

        ScheduleNotif();
    }

    void StopCounting()
    {
        if (this != null)
        {
            CancelInvoke();
            timeLabel.enabled = false;
        }
    }

    void UpdateTime()
    {
        TimeSpan elapsedTime = DateTime.Now - startingCountTime;
        if (elapsedTime > remainingTime)
        {
            // Once the span runs out the label shows 00:00 and the server reply decides whether to
            // enable the button.
            timeLabel.text = string.Format("00:00");

            RefreshServerTime();

            CancelInvoke();
        }
        else
        {
            TimeSpan remaining = (remainingTime - elapsedTime);
            // Hours are total hours and minutes are floored at 1, e.g. 1h30m20s shows "01:30'" and
            // 40 seconds shows "00:01'".
            timeLabel.text = string.Format("{0}:{1}'", ((int)remaining.TotalHours).ToString("00"), Mathf.Max(remaining.Minutes, 1).ToString("00"));
        }
    }
    #endregion


    #region Claim logic
    bool claiming;
    protected virtual void GiveAward()
    {
        ItemMaster.GiveGem(gemCount);
        StartCoroutine(claimEffect());
        ShowTotalGemEffect();
    }
    #endregion

    #region Inherit Member
    protected virtual void ScheduleNotif()
    {
    }

    protected virtual string GetFileName()
    {
        return "TimelyAward.data";
    }

    /// <summary>
    /// Award is available in hours
    /// </summary>
    protected virtual float GetDelayInHour()
    {
        return 6;
    }
    #endregion

    #region Effect

    protected IEnumerator claimEffect()
    {
        ClaimSoundEffect.invoke();
        // Particles and camera shake follow the sound 1.2 scaled seconds later; an EzShakeCamera
        // must exist in the scene.
        yield return new WaitForSeconds(1.2f);
        ClaimParticleEffect.invoke();

        ClaimShakeCamera.Shake(10);
    }

    public void ShowTotalGemEffect()
    {
        StartCoroutine(ShowingTotalGem());
        StartCoroutine(StartingParticleEffect());
    }

    IEnumerator StartingParticleEffect()
    {
        yield return new WaitForSeconds(2f);
        GameObject obj = Instantiate(GemParticlePrefab) as GameObject;
        obj.transform.parent = transform;
        // The gem total text updates when the first particle reaches GemParticleTarget, two
        // seconds after the claim.
        obj.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(this.GemTotal.UpdateText);
        obj.transform.position = transform.position;
        obj.GetComponent<ParticleAttractor>().Target = GemParticleTarget;
    }

    IEnumerator ShowingTotalGem()
    {

        GemTotalTweener.PlayForward();
        yield return new WaitForSeconds(7f);
        GemTotalTweener.PlayReverse();
    }
    #endregion

    public void OnClaimButton()
    {
        if (!isActive)
            return;
        // claiming blocks repeat taps until the server reply arrives, which clears it.
        if (!claiming)
        {
            timeLabel.enabled = true;
            timeLabel.text = Localization.Get("CLAIMING");
            claiming = true;
            new TimeRequest((code, severTime) =>
            {
                if (this == null)
                    return;
                claiming = false;
                if (code == System.Net.HttpStatusCode.OK)
                {
                    TimeSpan elapsedTime = severTime.time - data.lastGottenTime;
                    // Rechecking server time means the award only goes out when the server agrees
                    // the delay has passed; otherwise the countdown restarts with the true
                    // remainder.
                    if (elapsedTime.TotalHours > GetDelayInHour())
                    {
                        GiveAward();
                        data.lastGottenTime = severTime.time;
                        SaveData();
                        Disable();
                        StartCounting(TimeSpan.FromHours(GetDelayInHour()));
                    }
                    else
                    {
                        Disable();
                        StartCounting(TimeSpan.FromHours(GetDelayInHour()) - elapsedTime);
                    }
                }
            }).Fire(false, true, HttpWebRequestSender.DefaultTimeOut);
        }
    }




}
