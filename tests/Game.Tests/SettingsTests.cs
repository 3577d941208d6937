/*
 * Drives the settings menu, the quality suggestion and the language list through the engine loop.
 * It checks what each one writes to the saved settings and what a later run reads back. Each test
 * starts with NewPlayer. OpenSettings builds the menu inactive, wires four toggles and two sliders
 * to the menu's own handlers, then activates it and runs two frames so the saved values reach the
 * controls. Turn clicks a toggle and waits for its tween, because a toggle's value changes through
 * that animation. GameRun.NextRun separates runs, so objects built after it read their settings
 * back from storage.
 */
using UnityEngine;
using Xunit;

// Settings: sound, music, quality, steering and vibration saved and read back; the quality suggestion; the language.
public class SettingsTests
{
    /// <summary>
    /// Every test starts here, with a signed-in player and an initialised VAS client, before any
    /// menu exists.
    /// </summary>
    static void NewPlayer()
    {
        SignedInPlayer.Start();
        Scripts.Vas3G.Vas3gApi.Init("app-id"); // as the login object does at launch
    }

    // A toggle of the settings menu, with the tween that turns it to its next value and its handler.
    static ToggleGroupController Toggle(string name, EventDelegate.Callback onChange)
    {
        var go = new GameObject(name);
        // The object stays inactive while components and fields are set, so the toggle's start-up
        // code runs only once it is activated with its tween, labels and handler in place.
        go.SetActive(false);
        var toggle = go.AddComponent<ToggleGroupController>();
        SceneHost.Wire(toggle);
        toggle.NextValAnimation = go.AddComponent<TweenScale>();
        // The tween is added disabled; Turn takes its becoming disabled again as the end of a
        // value change.
        toggle.NextValAnimation.enabled = false;
        toggle.CurrentValueLable.gameObject.AddComponent<UILocalize>();
        toggle.NextValueLabel.gameObject.AddComponent<UILocalize>();
        EventDelegate.Add(toggle.onChange, onChange);
        go.SetActive(true);
        return toggle;
    }

    static NewSettingMenu OpenSettings()
    {
        var go = new GameObject("SettingUI");
        go.SetActive(false);
        var menu = go.AddComponent<NewSettingMenu>();
        SceneHost.Wire(menu);
        // Each toggle is paired with the menu method it should call, so a click reaches the menu's
        // own change handler.
        menu.acceleratorToggle = Toggle("Acceleration", menu.AccelerationToggleChange);
        menu.qualityToggle = Toggle("Quality", menu.QualityToggleChange);
        menu.steeringToggle = Toggle("Steering", menu.SteeringToggleChange);
        menu.VibratorToggle = Toggle("Vibration", menu.ViberateToggleChange);
        EventDelegate.Add(menu.soundSlider.onChange, menu.SoundValueChange);
        EventDelegate.Add(menu.musicSlider.onChange, menu.MusicValueChange);
        go.SetActive(true);
        // Two frames let the menu read the saved settings into its sliders and toggles before the
        // caller asserts on them.
        EngineLoop.Run(2);
        return menu;
    }

    /// <summary>
    /// An audio source whose volume controller scales the given volume by the saved level of its
    /// type, e.g. 0.8 with sound at 0.5 gives 0.4.
    /// </summary>
    static AudioSource Source(string name, AudioSourceType type, float volume)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<AudioSource>().volume = volume;
        go.AddComponent<AudioVolumeController>().type = type;
        go.SetActive(true);
        return go.GetComponent<AudioSource>();
    }

    static void Turn(ToggleGroupController toggle)
    {
        UICamera.Click(toggle.gameObject);
        // Fails the test if the tween has not finished within 100 frames; the two extra frames let
        // the change handler finish.
        Assert.True(EngineLoop.RunUntil(() => !toggle.NextValAnimation.enabled, 100));
        EngineLoop.Run(2);
    }

    [Fact]
    public void TheSettingsMenuChangesSoundMusicQualityAndControlsAndTheNextRunReadsThemBack()
    {
        NewPlayer();
        var engine = Source("Engine", AudioSourceType.Sound, 0.8f);
        var music = Source("Music", AudioSourceType.Music, 1f);
        var menu = OpenSettings();
        // A new player starts at full sound and on the first quality entry.
        Assert.Equal(1f, menu.soundSlider.value);
        Assert.Equal(0, menu.qualityToggle.Index);
        Assert.Equal(3, menu.steeringToggle.Values.Length); // no side buttons with manual acceleration

        menu.soundSlider.value = 0.5f;
        // The engine's base 0.8 times the slider's 0.5 is 0.4, checked to three decimals.
        Assert.Equal(0.4f, engine.volume, 3);
        menu.OnMusicClick();
        // Muting sets the music source to 0 and shows the mute bar.
        Assert.Equal(0f, music.volume);
        Assert.True(menu.musicMuteBar.enabled);

        // One turn moves quality from index 0 to 1, stored as Perfect and applied as engine
        // quality level 1 with a shader LOD limit of 600.
        Turn(menu.qualityToggle);
        Assert.Equal(QualityType.Perfect, GameSettings.Instance.data.qulityType);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(600, Shader.globalMaximumLOD);
        Turn(menu.steeringToggle);
        Assert.Equal(SteeringType.Analog, GameSettings.Instance.data.steeringType);
        Turn(menu.acceleratorToggle);
        // Turning acceleration to Auto adds a fourth steering choice.
        Assert.Equal(AccelerationType.Auto, GameSettings.Instance.data.accerationType);
        Assert.Equal(4, menu.steeringToggle.Values.Length);
        Turn(menu.VibratorToggle);
        Assert.True(GameSettings.Instance.data.VibrationEnabled);
        menu.gameObject.SetActive(false);
        EngineLoop.Run(1);

        // Sources and menu are rebuilt after NextRun, so every value below comes from storage and
        // not from the first run's objects.
        GameRun.NextRun();
        engine = Source("Engine", AudioSourceType.Sound, 0.8f);
        music = Source("Music", AudioSourceType.Music, 1f);
        Assert.Equal(0.4f, engine.volume, 3);
        Assert.Equal(0f, music.volume);
        menu = OpenSettings();
        Assert.Equal(0.5f, menu.soundSlider.value);
        Assert.Equal(0f, menu.musicSlider.value);
        // Quality, steering and acceleration reopen at index 1, where their single turns left
        // them.
        Assert.Equal(1, menu.qualityToggle.Index);
        Assert.Equal(1, menu.steeringToggle.Index);
        Assert.Equal(1, menu.acceleratorToggle.Index);
        Assert.Equal(0, menu.VibratorToggle.Index);
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        // Unmuting brings the music back at its level.
        menu.OnMusicClick();
        Assert.Equal(1f, music.volume);
    }

    // The race ends: a race scene's game end.
    static void RaceEnds()
    {
        // The game mode is set to Career before EndGame, as a race scene would leave it.
        GameManager.Instance.gameMode = GameMode.Career;
        GameManager.Instance.EndGame();
    }

    /// <summary>
    /// Reports whether a suggestion panel opened, and closes it so the next race end can open a new
    /// one.
    /// </summary>
    static bool Suggested()
    {
        var panel = Object.FindObjectOfType<QualitySuggestPanel>();
        if (panel == null)
            return false;
        panel.Close();
        return true;
    }

    [Fact]
    public void ASlowRaceSuggestsLowerQualityAtMostThreeTimes()
    {
        NewPlayer();
        LevelChange.LoadLevelAsync("TestLevel");
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "TestLevel", 100));
        // The stand-in runs at 50 frames a second: fast enough for the scene's 32, too slow for 60.
        var suggest = SceneHost.Open<QualitySuggest>();
        EngineLoop.Run(30);
        GameSettings.Instance.data.qulityType = QualityType.Fantastic;
        RaceEnds();
        // Against the scene's threshold of 32, 50 frames a second is fast enough, so Fantastic
        // draws no suggestion.
        Assert.False(Suggested());
        // At the lowest quality there is nothing to suggest.
        suggest.FpsThreshold = 60;
        GameSettings.Instance.data.qulityType = QualityType.Good;
        RaceEnds();
        Assert.False(Suggested());

        GameSettings.Instance.data.qulityType = QualityType.Fantastic;
        // Each of three race ends in a row opens the suggestion; the fourth does not and
        // ShouldShow turns false.
        for (int i = 0; i < 3; i++)
        {
            RaceEnds();
            Assert.True(Suggested());
        }
        RaceEnds();
        Assert.False(Suggested());
        Assert.False(QualitySuggest.ShouldShow);
    }

    [Fact]
    public void TheLanguageListSwitchesTheLanguageTheLabelsShow()
    {
        NewPlayer();
        try
        {
            var title = new GameObject("Title");
            title.AddComponent<UILabel>();
            title.AddComponent<UILocalize>().key = "COLLECT";
            // The object's first component, the popup list, is cast and kept.
            var list = (UIPopupList)SceneHost.Open("Language", typeof(UIPopupList), typeof(LanguageSelectionCustomized))[0];
            EngineLoop.Run(1);
            Assert.Equal(new[] { "English", "فارسی" }, list.items);
            // The list starts on the non-English entry, and the COLLECT label shows that
            // language's text.
            Assert.Equal("فارسی", list.value);
            Assert.Equal("دریافت", title.GetComponent<UILabel>().text);

            list.value = "English";
            Assert.Equal("Collect", title.GetComponent<UILabel>().text);
            // Picking English relocalises the label at once and saves the choice under the
            // Language preference.
            Assert.Equal("English", PlayerPrefs.GetString("Language"));
        }
        finally
        {
            // The static language is reset even on failure so later tests read English labels.
            Localization.language = "English";
        }
    }
}
