/*
 * Swaps a destroyed vehicle for a burning wreck and an explosion effect. Each frame it retries
 * hooking into either an EnemyHealth death callback or a player Health game-over callback until
 * one is found, and it repeats this after each level load. For the player, the live car is also
 * moved far away and disabled, and the camera stops following it.
 */
using System;
using UnityEngine;

public class ExplosionBehaviour : MonoBehaviour
{
    public Rigidbody BurnedObj;
    public GameObject ExplosionParticle;
    public Vector3 Offset = Vector3.zero;

    bool Initialized;
    bool AttachedToPlayer;
    void OnLevelWasLoaded(int level)
    {
        Initialized = false;
        AttachedToPlayer = false;
    }

    void Init()
    {
        EnemyHealth EH = GetComponent<EnemyHealth>();
        if (EH != null)
        {
            // EnemyHealth is checked first and its OnDie callback is replaced, not added to.
            EH.OnDie = OnExplode;
            Initialized = true;
            return;
        }

        Health H = GetComponent<Health>();
        if (H != null)
        {
            H.RegisterOnGameOver(OnExplode);
            Initialized = true;
            AttachedToPlayer = true;
        }

    }

    void OnExplode()
    {
        var particle = Instantiate(ExplosionParticle, transform.position + Offset, transform.rotation) as GameObject;

        var burned = Instantiate(BurnedObj, transform.position, transform.rotation) as Rigidbody;

        // The wreck inherits the car's velocity, and the explosion particle is parented to the
        // wreck so it moves with it.
        burned.velocity = GetComponent<Rigidbody>().velocity;

        particle.transform.SetParent(burned.transform);

        // Ground vehicles' wrecks are snapped to y = 0; Copter wrecks keep their height.
        if(!CompareTag("Copter"))
            burned.transform.position = new Vector3(burned.transform.position.x, 0, burned.transform.position.z);

        if (AttachedToPlayer)
        {
            // Moving the player to y = 50000 puts it above the 1000 height cutoff used by
            // TargetFinder, so turrets stop choosing it.
            transform.position = new Vector3(0, 50000, 0);
            GetComponent<CarMove>().enabled = false;
            UnityEngine.Object.FindObjectOfType<CameraFixed>().target = null;
        }
    }
    void Update()
    {
        if(!Initialized)
        {
            Init();
            return;
        }
    }

}
