/*
 * Runs a free-award button whose availability depends on how long ago a timestamp, stored in a
 * file, was recorded. OnEnable calls RefreshTime, which loads that timestamp once and measures the
 * time since it. If more than the delay has passed, the button is enabled. Otherwise the button is
 * disabled and CountingTime shows the remaining time every frame, then calls OnEnable again.
 * Subclasses can override the title, award, file name and delay.
 */
using UnityEngine;
using System.Collections;
using System;

public class WatchVideoAdsAward : MonoBehaviour, IEzSaver
{
	public UILabel awardLable;
	public UILabel statusLable;
	public Color disableColor;
	public UISprite sprite;
    public Transform coinsTarget;
    public GameObject coinParticlePrefab;
    public safeInt AwardCount = 1000;
    public OpenShopMenu TotalCoin;

	public TweenScale PlaySpriteTween;

	TimeSpan passedTime;

	public const double DELAY_IN_HOUR = 6;

    public const string FILE_NAME = "FreeAwardVideo.data";

    public class FreeAward
    {
        /// <summary>
        /// The default is 8 hours in the past, so with the 6-hour delay a new record already counts
        /// as past the cooldown.
        /// </summary>
        public DateTime lastGottenTime = DateTime.Now.Subtract(TimeSpan.FromHours(8));
    }
    FreeAward data;

	void OnEnable()
	{
		RefreshTime();
        awardLable.text = string.Format(GetAwardTitle(), AwardCount);
		// The comparison is strict, so an elapsed time exactly equal to the delay still counts as
		// waiting.
		if(passedTime > TimeSpan.FromHours(GetDelayInHour()))
		{
			StopAllCoroutines();
			statusLable.text = Localization.Get("WATCH_VIDEO_GET_REWARD");
			awardLable.gameObject.SetActive(true);
			GetComponent<UIButton>().isEnabled = true;
			PlaySpriteTween.enabled = true;
		}
		else
		{
			DisableButton();
			StopAllCoroutines();
			StartCoroutine(CountingTime());
		}
	}

    protected virtual string GetAwardTitle()
    {
        return Localization.Get("FREE_COIN");
    }

    protected virtual void ScheduleNotif ()
    {
        if (Application.isEditor == true)
            return;
        
    }

    protected virtual void SendAnalytic()
    {
        if (AnalyticsIntegration.Instance != null)
        {
            AnalyticsIntegration.Instance.LogCustomEvent("VideoAd", new System.Collections.Generic.Dictionary<string, object>() { { "Context", "Free-Coin-Menu" } });
        }
    }

    protected virtual void GiveAward ()
    {
        ItemMaster.GiveCoin(AwardCount);
    }

    protected virtual string GetFileName()
    {
        return FILE_NAME;
    }

    protected virtual double GetDelayInHour()
    {
        return DELAY_IN_HOUR;
    }

	IEnumerator CountingTime()
	{
		while(passedTime <= TimeSpan.FromHours(GetDelayInHour()))
		{
			// Example: with a 6-hour delay and passedTime of 5h58m30s, diff is 1m30s and the label
			// reads 0:01':30".
			var diff = TimeSpan.FromHours(GetDelayInHour()) - passedTime;
			statusLable.text = string.Format("{0}:{1}':{2}\"", (int)diff.TotalHours, diff.Minutes.ToString("00"), diff.Seconds.ToString("00"));
			// The count advances by unscaled frame time, so a paused Time.timeScale does not stall
			// it.
			passedTime += TimeSpan.FromSeconds(Time.unscaledDeltaTime);
			yield return null;
		}

		// OnEnable recomputes passedTime from the stored timestamp and restarts counting if the
		// delay still has not passed.
		OnEnable();
	}

	public void ShowVideoAds()
	{
	}

	public bool IsAvailable()
	{
		RefreshTime();
		if(passedTime > TimeSpan.FromHours(GetDelayInHour()))
		{
			return true;
		}

		return false;
	}

	void RefreshTime()
	{
		// The record is read only once and then cached, so later changes to the file are not
		// picked up.
		if(data == null)
		{
            data = this.ReadFromFile<FreeAward>(GetFileName());
		}

		passedTime = DateTime.Now - data.lastGottenTime;
	}

    void SaveTime()
	{
		if (data == null)
        {
            data = new FreeAward();
		}

		data.lastGottenTime = DateTime.Now;
        this.WriteToFile<FreeAward>(data, GetFileName(), false);
	}

	void DisableButton()
	{
		awardLable.gameObject.SetActive(false);
		GetComponent<UIButton>().isEnabled = false;
		PlaySpriteTween.enabled = false;
	}
}
