/*
 * One-shot trigger. The first Enemy-tagged collider that has a CarMove loses DecreaseIntensity
 * from its speed percent and takes HealthDamage through EnemyHealth.ModifyHealth. The object plays
 * its sound if it has one and is destroyed 2 seconds later.
 */
using UnityEngine;

public class Pins : MonoBehaviour
{
    bool Runned;
    public float DecreaseIntensity = 0.6f;
    public float HealthDamage = 20;
    void OnTriggerEnter(Collider other)
    {
        if (Runned)
            return;
        var car = other.GetComponent<CarMove>();
        if (car != null && other.CompareTag("Enemy"))
        {
            // Setting this before the effects are applied makes every later trigger entry return
            // early.
            Runned = true;
            car.CurrentPercentOfSpeed -= DecreaseIntensity;
            var health = other.GetComponent<EnemyHealth>();
            health.ModifyHealth(HealthDamage);
            if (GetComponent<AudioSource>()!= null)
            {
                GetComponent<AudioSource>().Play();
            }
            Destroy(gameObject, 2);
        }
    }
}
