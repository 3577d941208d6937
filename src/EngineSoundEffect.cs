/*
 * On each update where RpmValue is exactly 1, plays the gear-change exhaust effect while ignoring
 * time scale and notes the unscaled time; Start disables the engine sound and runs resume handling
 * either now or on the game's next resume.
 */
using UnityEngine;

public class EngineSoundEffect
{
    public float Speed = 5;
    private EngineSound engineSound;

    private float RpmValue = 0;

    private float lastParticleTime;

    GearChangingExhaustVisualEffect effect;

    void Start()
    {
        engineSound.enabled = false;
        if (!GameManager.Instance.Paused)
            OnResume();
        else
            GameManager.Instance.OnResume += OnResume;
    }

    void OnDestroy()
    {
        GameManager.Instance.OnResume -= OnResume;
    }

    void Update()
    {
	    if (RpmValue == 1)
        {
            effect.PlayEffectIgnoreTimeScale();
            lastParticleTime = Time.unscaledTime;
        }
    }

    void OnResume()
    {
    }
}
