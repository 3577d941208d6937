using UnityEngine;

/// <summary>
/// Volume control for a source handed over by Init. LerpValue scales it further (fades), and
/// TuneWithTimeScale makes its pitch follow the time scale, so it slows with slow motion.
/// </summary>
public class AudioVolumeControllerManualSource : AudioVolumeControllerBase
{
    AudioSource source;
    float baseVolume;
    float basePitch;
    float settingsVolume = 1f;
    float lerpValue = 1f;
    bool tuneWithTimeScale;

    public float LerpValue
    {
        get { return lerpValue; }
        set
        {
            lerpValue = value;
            Apply();
        }
    }

    public void Init(AudioSource source)
    {
        this.source = source;
        baseVolume = source.volume;
        basePitch = source.pitch;
        settingsVolume = SettingsVolume();
        Apply();
    }

    public void TuneWithTimeScale()
    {
        tuneWithTimeScale = true;
    }

    public override void SetVolume(float volume)
    {
        settingsVolume = volume;
        Apply();
    }

    void Update()
    {
        if (tuneWithTimeScale && source != null)
            source.pitch = basePitch * Time.timeScale;
    }

    void Apply()
    {
        if (source != null)
            source.volume = baseVolume * settingsVolume * lerpValue;
    }
}
