/*
 * Runs a streak-based daily award. Awake loads the saved last-claim date and multiplier, works out
 * today's Multiplier, and hides the award UI when it is 0. Today's date comes from the static
 * _timeStamp, and no award is offered unless GotFromServer is true. When a card is clicked,
 * GiveItem picks a reward template with a random number, copies it into the clicked card, and pays
 * out once.
 */
using System;
using UnityEngine;

public class DailyAwards : MonoBehaviour, IEzSaver
{
    [Serializable]
    class TimeData
    {
        public int LastMultiplier;
        /// <summary>
        /// default(DateTime) means no claim has been recorded yet.
        /// </summary>
        public DateTime LastGottenDailyAwardTime = default(DateTime);
    }

    TimeData data;

    /// <summary>
    /// Seconds since 1970 UTC, read through GetTimeStamp. It is public and static, so other code
    /// can assign it.
    /// </summary>
    public static long _timeStamp = 1426852556;

    public DailyAwardItem[] Items;

    public static bool GotFromServer = false;

    void Awake()
    {
        LoadData();
        CalcMultiplier();
        if(Multiplier <= 0)
        {
            this.DailyAwardUIObj.SetActive(false);
            return;
        }
        MultiplierLabel.text = Multiplier.ToString();
    }

    bool Done = false;

    public static DateTime TimeStampToDateTime(long timeStamp)
    {
        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Converts to local time, so the .Date taken in CalcMultiplier is the local calendar day.
        DateTime ret = time.AddSeconds(timeStamp).ToLocalTime();

        return ret;
    }

    public void GiveItem(DailyAwardItem item)
    {
        // Only the first click on this instance pays out.
        if (Done) return;
        Done = true;
        Items = FindObjectsOfType<DailyAwardItem>();
        float randValue = UnityEngine.Random.Range(0f, 1f);
        // Picks the first item whose range contains randValue. The ranges are expected to cover
        // 0..1; where they overlap, the earlier item in the array wins.
        var find = Array.Find(Items, p => p.MinProbable <= randValue && p.MaxProbable >= randValue);

        item.IconName = find.IconName;
        item.logicType = find.logicType;
        item.InstantiateOnOpen = find.InstantiateOnOpen;

        // The +1 makes MaxRange reachable: a range of 1 and 4 gives 1 to 4.
        int count = UnityEngine.Random.Range(find.MinRange, find.MaxRange + 1);
        item.DoJob(count, Multiplier);

        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i] == item) continue;
            Items[i].FadeOut();
        }
    }

    public void Close()
    {
        this.DailyAwardUIObj.SetActive(false);
    }

    void CalcMultiplier()
    {
        if (!GotFromServer)
        {
            Multiplier = 0;
            return;
        }
        DateTime nowTime = TimeStampToDateTime(GetTimeStamp()).Date;
        // On the very first run the last claim is set to today, so diff is 0 and Multiplier comes
        // out as 0.
        if (data.LastGottenDailyAwardTime == default(DateTime))
        {
            //first time in life
            data.LastGottenDailyAwardTime = nowTime;
        }
        // Both values are midnight dates, so diff is a whole number of days.
        var diff = (nowTime - data.LastGottenDailyAwardTime).TotalDays;
        if (diff == 0)
        {
            //same date! impossible to get again!
            Multiplier = 0;
        }
        else if (diff == 1)
        {
            //right day plus one multiplier
            Multiplier = Mathf.Min(5, data.LastMultiplier + 1);
            data.LastGottenDailyAwardTime = nowTime;
            data.LastMultiplier = Multiplier;
        }
        else
        {
            //after a day or more passed took
            //should reset to multiplier 1
            Multiplier = 1;
            data.LastGottenDailyAwardTime = nowTime;
            data.LastMultiplier = Multiplier;
        }
        // Saved on every call, even when nothing changed.
        SaveData();
    }

    private long GetTimeStamp()
    {
        return _timeStamp;
    }

    private void LoadData()
    {
        try
        {
            this.data = this.ReadFromFile<TimeData>("DailyData");
        }
        catch (Exception ex)
        {
            Debug.LogError("Error reading date from file: " + ex.Message + " \n " + ex.StackTrace);
            // If reading fails, the data starts fresh, which is the same as the first-time state.
            this.data = new TimeData();
        }
    }

    private void SaveData()
    {
        this.WriteToFile(this.data, "DailyData");
    }

    public int Multiplier = 1;

    public GameObject DailyAwardUIObj;
    public UILabel MultiplierLabel;
}
