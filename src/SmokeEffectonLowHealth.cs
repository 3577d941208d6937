/*
 * Shows smoke on an object whose EnemyHealth or Health drops below 30. Every 0.6 seconds
 * UpdateSmoke creates the smoke as a child from RefrencedSmoke if needed. It then switches
 * emission from the health value, with Health taking priority over EnemyHealth.
 */
using UnityEngine;

public class SmokeEffectOnLowHealth : MonoBehaviour
{
    private float LowHealth = 30;
    
  public  ParticleSystem InstancedSmoke;
   
   public ParticleSystem RefrencedSmoke;

   private bool Refrenced;

   EnemyHealth Ehealth;

   Health PHealth;

    void Awake()
    {
        Ehealth = gameObject.GetComponent<EnemyHealth>();
        if (Ehealth != null)
        {
            Refrenced = true;
        }
        PHealth = gameObject.GetComponent<Health>();
        if(PHealth != null)
        {
            Refrenced = true;
        }
        
        
    }

    private void Start()
    {
        // The random first delay staggers these checks across objects.
        InvokeRepeating("UpdateSmoke", Random.Range(0.0f, 0.2f), 0.6f);
    }

    /// <summary>
    /// After a level load, the next update reruns the health lookup and hides the smoke for that
    /// tick.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        Refrenced = false;
        if (InstancedSmoke != null)
        {
            InstancedSmoke.Clear();
            InstancedSmoke.Stop();
        }
    }

    void UpdateSmoke()
    {
        // With neither particle system set, the component logs an error and stops its updates for
        // good.
        if (InstancedSmoke == null)
        {
            if (RefrencedSmoke == null)
            {
                Debug.LogError("ERROR: Instanced and Refrenced smoke are null. Object Name: " + name.ToString());
                CancelInvoke("UpdateSmoke");
                enabled = false;
                return;
            }

            ParticleSystem i = Instantiate(RefrencedSmoke, transform.position, transform.rotation) as ParticleSystem;
            i.transform.SetParent(transform);
            InstancedSmoke = i;
            InstancedSmoke.Stop();
            InstancedSmoke.Clear();
        }

        if (!Refrenced)
        {
            Awake();
            InstancedSmoke.Stop();
            InstancedSmoke.gameObject.SetActive(false);

            return;
        }
        if (PHealth != null)
        {
            InstancedSmoke.gameObject.SetActive(true);
            ParticleSystem.EmissionModule m = InstancedSmoke.emission;
            m.enabled = PHealth.health < LowHealth;
        } else
        {
            if (Ehealth != null)
            {
                InstancedSmoke.gameObject.SetActive(true);
                ParticleSystem.EmissionModule m = InstancedSmoke.emission;
                m.enabled = Ehealth.Health < LowHealth;
            }
        }
    }
}
