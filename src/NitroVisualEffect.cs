/*
 * Drives nitro particle systems from a CarMove found above this object. Emission follows
 * nitroInUse, start size goes from 0.8 to 2 while double nitro power is on, and loading a level
 * clears any live particles.
 */
using UnityEngine;

public class NitroVisualEffect : MonoBehaviour
{
    public ParticleSystem[] nitroParticles;

    private CarMove car;

    private void Start()
    {
        car = GetComponentInParent<CarMove>();
        if (car == null)
        {
            // This is the fallback when no CarMove sits in the parent chain.
            car = base.transform.root.GetComponent<CarMove>();
        }
    }

    private void OnLevelWasLoaded(int lvl)
    {
        ResetToDefault();
    }

    private void ResetToDefault()
    {
        for (int i = 0; i < nitroParticles.Length; i++)
        {
            nitroParticles[i].Clear();
        }
    }

    private void Update()
    {
        for (int i = 0; i < nitroParticles.Length; i++)
        {
            // Null entries in the array are skipped.
            if (!(nitroParticles[i] == null))
            {
                nitroParticles[i].enableEmission = car.nitroInUse;
                nitroParticles[i].startSize = (car.IsUsingDoubleNitroPower ? 2f : 0.8f);
            }
        }
    }
}
