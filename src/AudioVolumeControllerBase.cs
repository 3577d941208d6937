using UnityEngine;

/// <summary>
/// Keeps an audio source at the sound or music level of the settings; the settings menu calls
/// SetVolume on every one when a level changes.
/// </summary>
public abstract class AudioVolumeControllerBase : MonoBehaviour
{
    public AudioSourceType type;

    public abstract void SetVolume(float volume);

    protected float SettingsVolume()
    {
        return type == AudioSourceType.Sound ? GameSettings.Instance.data.SoundLevel : GameSettings.Instance.data.MusicLevel;
    }
}
