/*
 * Runs both fire tire mark particle systems while the car's nitro is in use with double nitro
 * power, and stops them otherwise, checking every frame. Start and level loads also stop and clear
 * them.
 */
using UnityEngine;

public class FireTireMark : MonoBehaviour
{
    public ParticleSystem rightFireTireMark;
    public ParticleSystem leftFireTireMark;
    CarMove car;

    void Start()
    {
        car = GetComponent<CarMove>();
        leftFireTireMark.Stop();
        rightFireTireMark.Stop();
        rightFireTireMark.Clear();
        leftFireTireMark.Clear();

    }

    private void OnLevelWasLoaded(int lvl)
    {
        ResetToDefault();
    }

    void ResetToDefault()
    {
        rightFireTireMark.Stop();
        leftFireTireMark.Stop();

        rightFireTireMark.Clear();
        leftFireTireMark.Clear();
    }

    void Update()
    {
        if (car.nitroInUse && car.IsUsingDoubleNitroPower)
        {
            // Emission is switched together with Play and Stop, so both emission and playback
            // follow the nitro state.
            rightFireTireMark.enableEmission = leftFireTireMark.enableEmission = true;
            leftFireTireMark.Play();
            rightFireTireMark.Play();
        }
        else
        {
            rightFireTireMark.enableEmission = leftFireTireMark.enableEmission = false;
            leftFireTireMark.Stop();
            rightFireTireMark.Stop();
        }
    }
}
