/*
 * Bursts the exhaust particle systems once per gear change of the parent CarMove. It can also
 * drive them through manual simulation, so they animate while time is slowed or paused.
 * lastShockedGear remembers the gear already served, so a change lasting several frames fires
 * once. isplaying keeps PlayEffectIgnoreTimeScale from starting a second simulation coroutine.
 */
using System.Collections;
using UnityEngine;

public class GearChangingExhaustVisualEffect : MonoBehaviour
{

    /// <summary>
    /// Contain ExhaustParticles.
    /// </summary>
    public ParticleSystem[] ExhaustEffects;

    /// <summary>
    /// Reference to my Parent's CarMove.
    /// </summary>
    CarMove car;

    /// <summary>
    /// The last shocked gear index.
    /// </summary>
    int lastShockedGear;

    int count;

    bool isplaying;
    // Use this for initialization
    void Start()
    {
        car = GetComponentInParent<CarMove>();
        ResetToDefault();
    }

    private void OnLevelWasLoaded(int lvl)
    {
        ResetToDefault();
    }

    void ResetToDefault()
    {
        lastShockedGear = 0;
        if (ExhaustEffects != null)
        {
            for (int i = 0; i < ExhaustEffects.Length; i++)
            {
                if (ExhaustEffects[i] == null)
                    continue;
                ExhaustEffects[i].Clear();
                ExhaustEffects[i].Stop();
            }
        }
    }

    void Update()
    {
        //////////////////////////// Sheking in Gear changing /////////////////////
        if (car.IsChangingGear && lastShockedGear != car.GearInfo.currentGearIndex)
        {
            if (ExhaustEffects.Length > 0)
            {

                for (int i = 0; i < ExhaustEffects.Length; i++)
                {
                    ExhaustEffects[i].Play();
                }

            }

            // Because the reset sets this to 0, a change into gear index 0 right after a reset
            // gets no burst.
            lastShockedGear = car.GearInfo.currentGearIndex;
        }
        //////////////////////////////////////////////////////////////////////////////
    }

    public void PlayEffectIgnoreTimeScale()
    {

        // Each manual run first clears and stops every emitter and sets lastShockedGear back to 0.
        ResetToDefault();

        if (!isplaying)
        {
            StartCoroutine(PlayParticles());
        }

    }

    IEnumerator PlayParticles()
    {
        isplaying = true;

        float startTime = 0;

        if (ExhaustEffects != null && ExhaustEffects.Length > 0)
        {
            for (int i = 0; i < ExhaustEffects.Length; i++)
            {
                // A null entry ends the run at once, before any system is simulated.
                if (ExhaustEffects[i] == null)
                {
                    isplaying = false;
                    yield break;
                }
                ExhaustEffects[i].time = 0;
            }

            // The run length comes from the first system's start lifetime, so a 1.5 s lifetime
            // gives about 1.5 s of unscaled frames.
            float life = ExhaustEffects[0].startLifetime;

            while (life > 0)
            {
                for (int i = 0; i < ExhaustEffects.Length; i++)
                {
                    // Simulating from time zero up to startTime on every frame, with unscaled
                    // deltas, lets the effect advance even when timeScale is 0.
                    ExhaustEffects[i].Simulate(startTime, true, true);
                }
                startTime += Time.unscaledDeltaTime;
                life -= Time.unscaledDeltaTime;

                yield return null;
            }
        }
        isplaying = false;
    }
}
