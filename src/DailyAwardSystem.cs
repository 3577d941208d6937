/*
 * Runs a reward cycle judged by server time rather than the device clock: a reward can be claimed
 * in the window from 12 to 24 hours after the last claim. Each enable or regained focus re-queries
 * the server time and stores its offset from the local clock. Claiming re-syncs first, then steps
 * through itemCardProperties in a loop, grants the item and writes the record to a file.
 */
using System;
using System.Net;
using UnityEngine;

public class RewardTime : MonoBehaviour, IEzSaver
{
    private bool IsTimeSynced;

    private TimeSpan nextAvailableTime = new TimeSpan(12, 0, 0);
    private TimeSpan availableTime = new TimeSpan(12, 0, 0);

    public enum CustomColor { RED, YELLOW, BlUE, GREEN }
    private DailyAwardData data;

    private TimeSpan TimeDiffWithServer;

    public ItemCardProperties[] itemCardProperties;
    public Color[] itemColors;
    /// <summary>
    /// A fresh record holds -1, so the first card is index 0; with 7 cards, after index 6 it wraps
    /// back to 0.
    /// </summary>
    public int currentRewardIndex { get { return (data.lastRewardedInedx + 1) % itemCardProperties.Length; } }
    public int lastRewardedInedx { get { return data.lastRewardedInedx; } }
    public DateTime NextRewardTime { get { return data.lastRewardedTime + nextAvailableTime; } }
    /// <summary>
    /// TimeDiffWithServer is local minus server time, so subtracting it from the local clock
    /// estimates the server's clock.
    /// </summary>
    public DateTime ServerTime { get { return (DateTime.Now - TimeDiffWithServer); } }
    void Awake()
    {
        LoadData();
    }

    void OnEnable()
    {
        SyncWithServerTime(true);
    }
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            SyncWithServerTime(true);
        }
    }

    void SaveData()
    {
        this.WriteToFile(data, "DailyAwardData");
    }
    void LoadData()
    {
        data = this.ReadFromFile<DailyAwardData>("DailyAwardData");
    }

    public void SyncWithServerTime(bool silent, Action<bool> AfterSyncTime = null)
    {
        // Cleared first so IsRewardReady answers false while a request is in flight or after it
        // fails.
        IsTimeSynced = false;

        new TimeRequest((HttpStatusCode code, TimeRequest.TimeData p_serverTime) =>
        {
            // The reply may arrive after this component is destroyed; Unity's overloaded null
            // check then stops the callback.
            if (this == null)
                return;

            if (code == HttpStatusCode.OK)
            {
                IsTimeSynced = true;
                TimeDiffWithServer = DateTime.Now - p_serverTime.time;
                if (AfterSyncTime != null)
                    AfterSyncTime(IsRewardReady());
            }
        }).Fire(false, silent, HttpWebRequestSender.DefaultTimeOut);
    }
    void NoInternetUI()
    {
        UnityEngine.Object.Instantiate(Resources.Load("Prefabs/NoInternetConnectionUI"));
    }

    public bool IsRewardReady()
    {
        if (!IsTimeSynced)
            return false;
        if (data.lastRewardedInedx == -1 && data.lastRewardedTime == DateTime.MinValue)
            return true;

        // Example: a claim at 08:00 opens a window strictly after 20:00 and before 08:00 the next
        // day; at or past that point the record is replaced by a fresh one in memory only,
        // restarting from card 0.
        if (
            ServerTime > (data.lastRewardedTime + nextAvailableTime) &&
            ServerTime < (data.lastRewardedTime + nextAvailableTime + availableTime)
            )
            return true;
        else if (ServerTime >= (data.lastRewardedTime + nextAvailableTime + availableTime))
        {
            data = new DailyAwardData();
        }
        return false;
    }

    void SetNotificationForNextReward()
    {
    }

    public void GetReward()
    {
        SyncWithServerTime(false, (isReady) =>
        {
            if (isReady)
            {
                SetNotificationForNextReward();
                data.lastRewardedInedx = (data.lastRewardedInedx + 1) % itemCardProperties.Length;
                data.lastRewardedTime = ServerTime;
                ItemMaster.GiveItem(itemCardProperties[data.lastRewardedInedx].itemType, itemCardProperties[data.lastRewardedInedx].itemCount);
                SaveData();
            }
        });
    }
}

[Serializable]
public class DailyAwardData
{
    public safeInt lastRewardedInedx = -1;
    public DateTime lastRewardedTime = DateTime.MinValue;
}
