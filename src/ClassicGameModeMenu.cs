/*
 * Lets the player choose road mode, game mode, time of day and location for a classic race,
 * remembers those choices and starts the race. Awake fills four toggle groups, restores the saved
 * state from a file, wires change handlers and refreshes the location preview and best score. The
 * state is written back whenever the menu is disabled. GoButton also writes it, after copying the
 * choices into the game manager and settings, and then loads the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ClassicGameModeMenu : MenuControlBase, IEzSaver, ILocalizeKeys
{
    /// <summary>
    /// Serialized choice state shared by Awake, SaveCurrentState and GoButton.
    /// </summary>
    public class ClassicGameModeUIState
    {
        public RoadMode roadMode;

        public ClassicGameMode gamemode;

        public DayTimeType DaylightMode = DayTimeType.Morning;

        public string Location = "Forest";
    }

    public UILabel BestScoreLabel;
    public UILabel BestScoreTextLabel;
    public UITexture LocationPreview;

    public ToggleGroupController RoadMode;
    public ToggleGroupController GameMode;
    public ToggleGroupController DaylightMode;
    public ToggleGroupController Location;

    public Texture2D[] LocationsTextuer;

    private ClassicGameModeUIState UIState;

    void Awake()
    {
        // Options come from Enum.GetNames, so toggle index and enum value line up while the enums
        // count up from zero. The casts elsewhere in this class rely on that.
        RoadMode.Init(Enum.GetNames(typeof(global::RoadMode)), new[] { "icon-oneWay", "icon-twoWay" });
        GameMode.Init(Enum.GetNames(typeof(ClassicGameMode)), new[] { "Infinity_Icon", "time", "icon-freeRide" });
        DaylightMode.Init(Enum.GetNames(typeof(DayTimeType)), new[] { "Day_Night_Icon", "Day_Icon", "Sunset_Icon", "Night_Icon" });

        // Location is saved as a name rather than an index, so it is matched back by name below.
        Location.Init(new[] { "Beach", "Forest", "Dirt", "City" },
            new[] { "Beach_Icon", "Forest_Icon", "Desert_Icon", "City_Icon" });

        UIState = this.ReadFromFile<ClassicGameModeUIState>("ClassicGameModeMenu");

        RoadMode.Index = (int)UIState.roadMode;
        GameMode.Index = (int)UIState.gamemode;
        DaylightMode.Index = (int)UIState.DaylightMode;

        // FindIndex returns -1 when the saved name is not among the four values.
        Location.Index = Array.FindIndex(Location.Values, location => location == UIState.Location);

        Location.onChange.Add(new EventDelegate(OnLocationChanged));

        // Only road mode and game mode decide which best score is shown, so time of day and
        // location are not wired to UpdateBestScore.
        RoadMode.onChange.Add(new EventDelegate(UpdateBestScore));
        GameMode.onChange.Add(new EventDelegate(UpdateBestScore));

        // Called once directly so the preview and score match the restored state before any toggle
        // changes.
        OnLocationChanged();
        UpdateBestScore();
    }

    void OnDisable()
    {
        SaveCurrentState();
    }

    void OnLocationChanged()
    {
        if (LocationsTextuer.Length > 0)
            LocationPreview.mainTexture = LocationsTextuer[(Location.Index % LocationsTextuer.Length)];
    }

    void UpdateBestScore()
    {
        var mode = (ClassicGameMode)GameMode.Index;
        var roads = (global::RoadMode)RoadMode.Index;

        BestScoreLabel.gameObject.SetActive(true);
        BestScoreTextLabel.gameObject.SetActive(true);

        switch (mode)
        {
            case ClassicGameMode.Endless:

                switch (roads)
                {
                    case global::RoadMode.OneWay:
                        // The "#,0" format groups thousands and drops decimals, so 12345.6 shows
                        // as 12,346.
                        BestScoreLabel.text = ScoreManager.Instance.OnewayHighScore.HighScore.ToString("#,0");
                        break;
                    case global::RoadMode.TwoWay:
                        BestScoreLabel.text = ScoreManager.Instance.TwowayHighScore.HighScore.ToString("#,0");
                        break;
                }
                break;

            case ClassicGameMode.TimeTrial:
                BestScoreLabel.text = ScoreManager.Instance.TimetrialHighScore.HighScore.ToString("#,0");
                break;

            // Modes without a stored best score hide both labels. The two SetActive(true) calls
            // above show them again when the mode changes back.
            default:
                BestScoreLabel.gameObject.SetActive(false);
                BestScoreTextLabel.gameObject.SetActive(false);
                break;
        }
    }

    void SaveCurrentState()
    {
        UIState.roadMode = (global::RoadMode)RoadMode.Index;
        UIState.gamemode = (ClassicGameMode)GameMode.Index;
        UIState.DaylightMode = (DayTimeType)DaylightMode.Index;
        UIState.Location = Location.Values[Location.Index];

        this.WriteToFile(UIState, "ClassicGameModeMenu");
    }

    public void GoButton()
    {
        // Index 1 is the second road mode option, which is treated as two-way.
        GameManager.Instance.IsTowWayGame = RoadMode.Index == 1;
        GameManager.Instance.classicGameMode = (ClassicGameMode)GameMode.Index;
        GameSettings.Instance.data.dayType = (DayTimeType)DaylightMode.Index;
        GameManager.Instance.locationIndex = -1;
        GameManager.Instance.LocationName = Location.Values[Location.Index];
        // Saved here as well as in OnDisable, so the state is written before the level load
        // starts.
        SaveCurrentState();

        LevelChange.LoadLevelAsync("TestLevel", true);
    }

    /// <summary>
    /// Keys are the upper-cased location names plus every name of the three enums, matching the
    /// option names given to the toggle groups.
    /// </summary>
    public string[] GetKeys()
    {
        List<string> ls = new List<string>();
        ls.Add("BEACH");
        ls.Add("FOREST");
        ls.Add("DIRT");
        ls.Add("CITY");
        ls.AddRange(Enum.GetNames(typeof(RoadMode)).Select(x => x.ToUpper()));
        ls.AddRange(Enum.GetNames(typeof(ClassicGameMode)).Select(x => x.ToUpper()));
        ls.AddRange(Enum.GetNames(typeof(DayTimeType)).Select(x => x.ToUpper()));
        return ls.ToArray();
    }
}
