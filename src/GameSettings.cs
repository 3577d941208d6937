/*
 * Loads, applies and saves player settings through a singleton built on first access. The
 * constructor calls UpdateData, which reads Setting.data and falls back to defaults when nothing
 * is read. It then pushes the quality level and shader LOD into Unity and raises
 * OnQualitySettingsChanged. ReadFromFile and UpdateData each apply the settings, so one load
 * applies them twice. Changes reach disk only when WriteToFile is called. GameSettingData holds
 * the serialized values, with private fields marked for JSON and their public wrappers ignored.
 */
using Newtonsoft.Json;
using UnityEngine;

public class GameSettings : DataBasedSingleton<GameSettingData> , IEzSaver
{
    private static GameSettings m_Instance = null;
    public static GameSettings Instance
    {
        get
        {
            if(m_Instance == null)
            {
                m_Instance = new GameSettings();
            }
            return m_Instance;
        }

    }

    public GameSettingData data;

    public OnQualitySettingsChangedDelegate OnQualitySettingsChanged = () => { };
    public System.Action OnDaySettingChanged = () => { };
    
    public GameSettings()
    {
        UpdateData();
        
    }

    public void SetSettingsToGame()
    {
        // The enum's integer value is used as Unity's quality level index, so QualityType order
        // must match the project's quality list. Passing false skips applying expensive changes.
        QualitySettings.SetQualityLevel((int)data.qulityType, false);
        UpdateshaderLOD();
        if(OnQualitySettingsChanged != null)
            OnQualitySettingsChanged();
    }

    public void DayChanged()
    {
        OnDaySettingChanged();  
    }

    public override void UpdateData()
    {
        ReadFromFile();
        SetSettingsToGame();
    }

    public void UpdateshaderLOD()
    {
        if (data.qulityType == QualityType.Fantastic)
            Shader.globalMaximumLOD = 700;
        else if (data.qulityType == QualityType.Perfect)
            Shader.globalMaximumLOD = 600;
        else
            Shader.globalMaximumLOD = 300;
    }
    
    private void ReadFromFile()
    {
        data = this.ReadFromFile<GameSettingData>("Setting.data");
        if(data == null)
        {
            data = new GameSettingData();
        }
        SetSettingsToGame();
    }

    public void WriteToFile()
    {
        this.WriteToFile(data, "Setting.data", false);
    }
}


[System.Serializable]
public class GameSettingData
{
    public AccelerationType accerationType;
    public QualityType qulityType;
    public SteeringType steeringType;


    [Newtonsoft.Json.JsonProperty]
    private bool reflectionsEnabled = true;


    public class SoundVolumeType
    {
        [JsonProperty]
        private bool mute;

        [JsonProperty]
        private float volume=1f;

        public SoundVolumeType()
        {
            volume = 1;
            mute = false;
        }

        [JsonIgnore]
        public bool Mute
        {
            get { return mute; }
            set { mute = value; }
        }

        [JsonIgnore]
        public float Volume
        {
            get {
                // Muting keeps the stored volume, so unmuting restores the old level. Both this
                // getter and the float conversion report 0 while muted.
                if (Mute)
                    return 0;
                return volume; }
            set { volume = value; }
        }
        public static implicit operator float(SoundVolumeType x)
        {
            if (x.Mute)
                return 0;
            return x.volume;
        }
    }
    

    public bool VibrationEnabled;

    public SoundVolumeType SoundLevel = new SoundVolumeType();

    public SoundVolumeType MusicLevel = new SoundVolumeType();

    public DayTimeType dayType;

    public GameSettingData()
    {
    }

    [JsonIgnore]
    public bool ReflectionsEnabled
    {
        get
        {
            return reflectionsEnabled;
        }
        set
        {
            // Only a real change re-runs Awake on every active MirrorReflection found in the
            // scene; assigning the current value does nothing.
            if(value != reflectionsEnabled)
            {
                reflectionsEnabled = value;
                var list = GameObject.FindObjectsOfType<MirrorReflection>();
                foreach (var item in list)
                {
                    item.Awake();
                }
            }
        }
    }
}
