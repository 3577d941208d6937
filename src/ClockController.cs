/*
 * Runs an in-game 24-hour clock and maps its hour onto the directional sun light. It either
 * rotates and tints the light per configured time band or feeds a 0–1 day/night value to a
 * DayNightShaderAgent. StartUp finds the light and track creator, normalizes the bands and
 * subscribes Init to day-setting changes. Init then picks the starting hour from game mode and
 * setting, decides whether Update keeps running, and fires OnDay or OnNight. Each Update advances
 * TheTime, finds the band containing it and raises OnDay or OnNight when the band changes, while
 * ShadowValue is pushed to global shader floats.
 */
using UnityEngine;
using System;

public class ClockController : MonoBehaviour
{
    /// <summary>
    /// Throughout this class AfterNoonToNight and NightToMorning count as night and the other two
    /// states as day.
    /// </summary>
    public enum TimeState
    {
        MorningToNoon,
        NoonToAfterNoon,
        AfterNoonToNight,
        NightToMorning
    }

    [System.Serializable]
    public class TimeStateInfo
    {
        public TimeState state;

        /// <summary>
        /// A band covers MinHour to MaxHour inclusive; a band crossing midnight may be authored as,
        /// say, 20 to 6, which FixStates turns into 20 to 30.
        /// </summary>
        public float MinHour;
        public float MaxHour;
        /// <summary>
        /// The sun pitch is swept linearly from start to end across the band; FixStates adds 360 to
        /// a smaller end value so the sweep always runs forward.
        /// </summary>
        public float StartLightXRotation;
        public float EndLightXRotation;
        /// <summary>
        /// Remaps band progress before ColorA is blended toward ColorB in UpdateLightColor.
        /// </summary>
        public AnimationCurve Curve;
        public Color ColorA;
        public Color ColorB;

        public override string ToString()
        {
            return "State: " + System.Enum.GetName(state.GetType(), state) + "   MinHour:" + MinHour + "   MaxHour:" + MaxHour;
        }
    }

    /// <summary>
    /// Empty default delegates let OnDay() and OnNight() be invoked without null checks when nobody
    /// has subscribed.
    /// </summary>
    public System.Action OnDay = () => { };
    public System.Action OnNight = () => { };
    public TimeStateInfo[] timeInfos;
    public Light SunLight;
    public SeamlessTrackCreator TrackCreator;

    public float DefaultTime = 9;   //When this script is disabled, this is current time
    public float PeriodTime = 600; //Time for changing 24 hours
    /// <summary>
    /// Game hours per real second; StartUp replaces the 0.5 with 24 / PeriodTime, so the default
    /// 600 s period gives 0.04.
    /// </summary>
    float TimeScale = 0.5f;
    /// <summary>
    /// Current hour, kept between 0 and 24 by the wrap in Update.
    /// </summary>
    public float TheTime = 5;
    /// <summary>
    /// In the new light system this maps the day fraction TheTime / 24 to the agent's DayNightLerp,
    /// clamped to 0–1.
    /// </summary>
    public AnimationCurve TimeToDayNightLerp;

    /// <summary>
    /// Captured once in StartUp; only its y and z are reused, so the sun turns solely around x.
    /// </summary>
    Vector3 StartLightEuluer;
    Transform Sun;
    TimeStateInfo CurrentInfo;
    /// <summary>
    /// 1 is full day and 0 full night; IsDay compares it with 0.5, so during a fade IsDay flips
    /// halfway through rather than at the band change.
    /// </summary>
    float ShadowValue = 1;
    static ClockController instance = null;
    DayNightShaderAgent NewLightAgent;
    bool UseNewLightSystem;

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet, and returns null if the scene has
    /// no ClockController.
    /// </summary>
    public static ClockController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<ClockController>();
            return instance;
        }
    }

    public bool IsDay
    {
        get { return ShadowValue > 0.5f; }
    }

    /// <summary>
    /// The first instance claims the static reference; later duplicates only log an error and stay
    /// active.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Debug.LogError("There are more than one Clock Controllers");
        }
    }

    /// <summary>
    /// Must run before Init or any Update that touches the light, since it sets Sun,
    /// StartLightEuluer, TimeScale and the normalized bands these rely on.
    /// </summary>
    public void StartUp()
    {
        //Find necessery vars
        if (TrackCreator == null)
            TrackCreator = FindObjectOfType<SeamlessTrackCreator>();
        if (SunLight == null)
        {
            // With several directional lights, the last one returned by the search is kept.
            Light[] lights = FindObjectsOfType<Light>();
            foreach (Light l in lights)
            {
                if (l.type == LightType.Directional)
                {
                    SunLight = l;
                }
            }
        }
        Sun = SunLight.transform;
        StartLightEuluer = Sun.eulerAngles;
        // Real-time shadows are turned off on the light; shadow strength reaches materials only
        // through the global shader floats.
        SunLight.shadows = LightShadows.None;
        // Bands must be normalized before FindCurrentState runs, or cross-midnight bands never
        // match.
        FixStates();
        TimeScale = 24f / PeriodTime;
        // Removing before adding keeps Init subscribed exactly once even if StartUp runs
        // repeatedly.
        GameSettings.Instance.OnDaySettingChanged -= Init;
        GameSettings.Instance.OnDaySettingChanged += Init;
    }
    void OnDestroy()
    {
        GameSettings.Instance.OnDaySettingChanged -= Init;
    }
    void Update()
    {
        //Updating Clock
        TheTime += Time.deltaTime * TimeScale;
        // Resetting to 0 instead of subtracting 24 drops the overshoot of that frame.
        if (TheTime > 24)
        {
            TheTime = 0;
        }
        FindCurrentState();
        if (UseNewLightSystem)
        {
            UpdateDayNightLerp();
        }
        else
        {
            UpdateLight();
            UpdateShadhowIntensity();
            UpdateLightColor();
        }
    }

    /// <summary>
    /// The parameterless overload, which the day-setting event calls, reuses the mode and agent
    /// stored here.
    /// </summary>
    public void Init(bool newLightSystem, DayNightShaderAgent dayNightShaderAgent = null)
    {
        UseNewLightSystem = newLightSystem;
        NewLightAgent = dayNightShaderAgent;
        Init();
    }

    void Init()
    {
        //Differet modes
        BasedOnModeAndSetting();
        InitialLightsState();
        if (!UseNewLightSystem)
        {
            // A disabled component never runs Update, so the light pose and colour for the fixed
            // hour are applied once here.
            if (!this.enabled)
            {
                UpdateLight();
                UpdateLightColor();
            }
        }
        else
        {
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fog = true;
            RenderSettings.fogDensity = 0.01f;
            // The new light system always disables the track creator, overriding whatever
            // BasedOnModeAndSetting chose.
            TrackCreator.enabled = false;
        }
    }

    void BasedOnModeAndSetting()
    {
        if (GameManager.Instance.gameMode == GameMode.Classic)
        {
            switch (GameSettings.Instance.data.dayType)
            {
                case DayTimeType.Auto:
                    // The integer Range overload excludes its upper bound, so Auto starts on a
                    // whole hour from 0 to 22.
                    TheTime = UnityEngine.Random.Range(0, 23);
                    TrackCreator.enabled = true;
                    this.enabled = true;
                    break;
                case DayTimeType.Morning:
                    TheTime = 9;
                    TrackCreator.enabled = false;
                    this.enabled = false;
                    break;
                case DayTimeType.Evening:
                    TheTime = 17.1f;
                    TrackCreator.enabled = false;
                    this.enabled = false;
                    break;
                case DayTimeType.Night:
                    TheTime = 21;
                    TrackCreator.enabled = true;
                    // Night freezes the clock but keeps the track creator running, unlike Morning
                    // and Evening.
                    this.enabled = false;
                    break;
            }
        }
        else if (GameManager.Instance.gameMode == GameMode.FriendPlay || GameManager.Instance.gameMode == GameMode.RealtimeNetwork)
        {
            // Any DayState other than "Day" starts these network modes at 21, night.
            if (GameManager.Instance.DayState == "Day")
            {
                TheTime = 9;
            }
            else
            {
                TheTime = 21;
            }
            TrackCreator.enabled = false;
            this.enabled = false;
        }
        else
        {
            TheTime = DefaultTime;
            TrackCreator.enabled = false;
            this.enabled = false;
        }

        if (UseNewLightSystem)
        {
            // Requires NewLightAgent when the new system is on; it receives the lerp for the
            // chosen hour even though this component may now be disabled.
            UpdateDayNightLerp();
        }
        else
        {
            // Without the new system the supplied agent's whole GameObject is destroyed.
            if (NewLightAgent != null)
                Destroy(NewLightAgent.gameObject);
        }
    }

    /// <summary>
    /// Snaps ShadowValue to 0 or 1 instead of fading, and fires the matching event even when
    /// FindCurrentState has just fired it, so listeners may hear it twice.
    /// </summary>
    void InitialLightsState()
    {
        FindCurrentState();
        if (CurrentInfo.state == TimeState.AfterNoonToNight || CurrentInfo.state == TimeState.NightToMorning)
        {
            OnNight();
            ShadowValue = 0;
        }
        else
        {
            OnDay();
            ShadowValue = 1;
        }
        Shader.SetGlobalFloat("_ShaodwIntensity", ShadowValue);
        Shader.SetGlobalFloat("DayIntensity", ShadowValue);
    }

    void FindCurrentState()
    {
        TimeStateInfo TempInfo = CurrentInfo;
        // Array.Find takes the first matching band, so overlapping bounds resolve to the earlier
        // array entry.
        CurrentInfo = Array.Find(timeInfos, p => p.MinHour <= TheTime && p.MaxHour >= TheTime);
        if (CurrentInfo == null)
        {
            // Catches the early hours of a normalized cross-midnight band: with a band stored as
            // 20 to 30, TheTime 3 fails above but 27 matches.
            CurrentInfo = Array.Find(timeInfos, p => p.MinHour <= TheTime + 24 && p.MaxHour >= TheTime + 24);
        }
        // Compares references, so the first call, when CurrentInfo is still null, always counts as
        // a change; every hour must fall in some band because CurrentInfo is dereferenced next.
        if (!ReferenceEquals(TempInfo, CurrentInfo))
        {
            if (CurrentInfo.state == TimeState.AfterNoonToNight || CurrentInfo.state == TimeState.NightToMorning)
            {
                OnNight();
            }
            else
            {
                OnDay();
            }
        }
    }

    void FixStates()
    {
        for (int i = 0; i < timeInfos.Length; i++)
        {
            if (timeInfos[i].MaxHour < timeInfos[i].MinHour)
                timeInfos[i].MaxHour += 24;
            if (timeInfos[i].EndLightXRotation < timeInfos[i].StartLightXRotation)
                timeInfos[i].EndLightXRotation += 360;
        }
    }
    void UpdateLight()
    {
        float CurrentTime = TheTime;
        // Example: band 20 to 30 sweeping 180 to 360 at TheTime 2 gives CurrentTime 26, progress
        // 0.6 and pitch 288.
        if (CurrentTime < CurrentInfo.MinHour)
            CurrentTime += 24;
        float xRotation = Mathf.Lerp(CurrentInfo.StartLightXRotation, CurrentInfo.EndLightXRotation, (CurrentTime - CurrentInfo.MinHour) / (CurrentInfo.MaxHour - CurrentInfo.MinHour));
        Sun.rotation = Quaternion.Euler(xRotation, StartLightEuluer.y, StartLightEuluer.z);
    }

    void UpdateLightColor()
    {
        float CurrentTime = TheTime;
        if (CurrentTime < CurrentInfo.MinHour)
            CurrentTime += 24;
        // Progress is clamped to 0–1 before the curve, so the curve is only sampled inside its
        // unit range.
        float LerpToColorForce = Mathf.Clamp01((CurrentTime - CurrentInfo.MinHour) / (CurrentInfo.MaxHour - CurrentInfo.MinHour));
        LerpToColorForce = CurrentInfo.Curve.Evaluate(LerpToColorForce);
        SunLight.color = Color.Lerp(CurrentInfo.ColorA, CurrentInfo.ColorB, LerpToColorForce);
        // The light is switched off when it shines upward, with its forward y above 0, or when its
        // green channel falls below 0.2.
        if (-Sun.forward.y < 0 || SunLight.color.g < 0.2f)
        {
            SunLight.enabled = false;
        }
        else
        {
            SunLight.enabled = true;
        }
    }


    void UpdateShadhowIntensity()
    {
        if (CurrentInfo.state == TimeState.AfterNoonToNight || CurrentInfo.state == TimeState.NightToMorning)
        {
            // Fading at 0.5 per second makes a full swing between day and night take two real
            // seconds.
            ShadowValue = Mathf.MoveTowards(ShadowValue, 0, 0.5f * Time.deltaTime);
        }
        else
        {
            ShadowValue = Mathf.MoveTowards(ShadowValue, 1, 0.5f * Time.deltaTime);
        }
        Shader.SetGlobalFloat("_ShaodwIntensity", ShadowValue);
        Shader.SetGlobalFloat("DayIntensity", ShadowValue);
    }

    void UpdateDayNightLerp()
    {
        // For example, 18:00 samples the curve at 0.75.
        NewLightAgent.DayNightLerp = Mathf.Clamp01(TimeToDayNightLerp.Evaluate(TheTime / 24));
    }
}
