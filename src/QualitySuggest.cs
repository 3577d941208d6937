using UnityEngine;
using System;


public class QualitySuggest : MonoBehaviour {

    #region staticMembers

    [Serializable]
    class Data
    {
        public int remainingSuggestCount = 3;
    }

    /// <summary>
    /// Reads saved data on every call. True only while quality is not Low and fewer than three
    /// suggestions have been shown.
    /// </summary>
    public static bool ShouldShow
    {
        get
        {
            Data data = LoadData();
            return GameSettings.Instance.data.qulityType != QualityType.Good && data.remainingSuggestCount > 0;
        }
    }

    #endregion
    public float updateInterval = 0.5f;
    public bool showOnGameEnd = true;

    public float FpsThreshold = 32;

    float accum = 0; // FPS accumulated over the interval
    int frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval

    float avg_fps;
    bool hasValue;

    protected virtual void Start() {
        timeleft = updateInterval;

        if(showOnGameEnd)
        GameManager.Instance.OnGameEnded += ShowIfNecessary;
    }

    protected virtual void OnDestroy()
    {
        GameManager.Instance.OnGameEnded -= ShowIfNecessary;
    }

    void Update() {

        // Skips frames during pause, when deltaTime is 0, avoiding a divide by zero.
        if (Time.deltaTime == 0f) return;

        timeleft -= Time.deltaTime;
        // Multiplying by timeScale keeps frame rate measured in real time when the game runs
        // slowed or sped up.
        accum += (Time.timeScale / Time.deltaTime);
        ++frames;

        if (0.0d >= timeleft)
        {
            float new_fps = accum / frames;
            if (hasValue)
            {
                // Each new interval counts for half of the average, so older intervals fade out
                // quickly.
                avg_fps = (avg_fps + new_fps) / 2;
            }
            else
            {
                avg_fps = new_fps;
                hasValue = true;
            }
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }

    public void ShowIfNecessary()
    {
        // The panel is shown only after at least one full interval, only at or below the
        // threshold and while ShouldShow holds. Each time it is shown, one suggestion is used up.
        if (!hasValue || avg_fps > FpsThreshold || !ShouldShow)
            return;

        QualitySuggestPanel.Show();

        var data = LoadData();
        --data.remainingSuggestCount;
        SaveData(data);
    }



    static Data LoadData()
    {
        return EzSaverExtension.ReadFromFile<Data>(null, "QualitySuggest_Data");
    }

    static void SaveData(Data data)
    {
        EzSaverExtension.WriteToFile<Data>(null, data, "QualitySuggest_Data", false);
    }

}
