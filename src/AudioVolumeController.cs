using UnityEngine;

/// <summary>
/// Volume control for the AudioSource on the same object; the source's own volume is the level at
/// full setting.
/// </summary>
public class AudioVolumeController : AudioVolumeControllerBase
{
    AudioSource source;
    float baseVolume;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        baseVolume = source.volume;
        SetVolume(SettingsVolume());
    }

    public override void SetVolume(float volume)
    {
        source.volume = baseVolume * volume;
    }
}
