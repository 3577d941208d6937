/*
 * A pooled rocket that flies straight ahead and explodes on contact, on falling below y = 0, or
 * after MaxTime. Its explosion damages the opposing side through the CareerFlowManager's health
 * lists. BaseTag and Damage come from the firing EnemyShot. OnSpawn re-arms the lifetime timer
 * each time the pool reuses the object.
 */
using System;
using UnityEngine;

public class Projectile : MonoBehaviour, IPool
{
    public float EffectRange;

    public GameObject ExploParticle;
    public float Speed = 20;
    public float MaxTime = 10;
    [NonSerialized, HideInInspector]
    public float Damage;

    public string BaseTag;

    void DecreaseHealth()
    {
        CareerFlowManager CFM = CareerFlowManager.Instance;

        if (CFM == null)
            return;

        // A player rocket damages every enemy in EffectRange, while an enemy rocket damages only
        // the player car.
        if (BaseTag == "Player")
        {
            var allEnemy = CFM.GetEnemyHealths().ToArray();

            for (int i = 0; i < allEnemy.Length; ++i)
            {
                float dist = Vector3.Distance(allEnemy[i].transform.position, transform.position);
                if (dist < EffectRange)
                {
                    // Damage falls off linearly with a floor of 10 percent. With EffectRange 10, a
                    // distance of 7 gives 0.3 and a distance of 9.5 gives 0.1 after the floor.
                    float modifier = 1 - dist / EffectRange;
                    modifier = Mathf.Max(modifier, 0.1f);
                    allEnemy[i].ModifyHealth(modifier * Damage);
                }
            }
        }
        else if (BaseTag == "Enemy")
        {
            var playerCar = CFM.GetPlayerHealth();
            if (playerCar != null)
            {
                float dist = Vector3.Distance(playerCar.transform.position, transform.position);
                if (dist < EffectRange)
                {
                    float modifier = 1 - dist / EffectRange;
                    modifier = Mathf.Max(modifier, 0.1f);
                    playerCar.ModifyHealth(modifier * Damage);
                }
            }
        }
    }

    void Explode()
    {
        Instantiate(ExploParticle, this.transform.position, Quaternion.identity);
        DecreaseHealth();
        Destroy();
    }

    void OnTriggerEnter(Collider other)
    {
        // don't hit if its a child
        if (other.transform.root.CompareTag(BaseTag)
            || other.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast")
            || other.name == "RPG BULLET(Clone)")
            return;

        Explode();
    }

    void FixedUpdate()
    {
        // Velocity is reapplied every physics step, so the rocket holds constant speed along its
        // current forward direction.
        GetComponent<Rigidbody>().velocity = transform.forward.normalized * Speed;
        if (transform.position.y < 0)
            Explode();
    }

    void Destroy()
    {
        // Deactivates instead of destroying, so the pool can reuse the object.
        gameObject.SetActive(false);
    }

    public ParticleSystem particleSystem;

    [ContextMenu("OnSpawn")]
    public void OnSpawn()
    {
        if (particleSystem != null)
            particleSystem.Clear(true);

        // Cancels any pending timer from a previous use before scheduling a new MaxTime expiry.
        CancelInvoke("Destroy");
        Invoke("Destroy", MaxTime);
    }
}
