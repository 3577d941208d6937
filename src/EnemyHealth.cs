/*
 * Tracks an enemy's health and takes damage from collisions scaled by relative speed. At zero it
 * runs OnDie, then crashes, destroys or parks the object depending on finalJob. Registered
 * listeners are called after every health change.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour, IHealth
{
    public float MaxVelDif = 30;
    public float Health = 100;
    public float DecreaseRate = 8;
    public float MultiPlier = 1;
    [System.NonSerialized]
    [HideInInspector] 
    public float Shield = 1;
    /// <summary>
    /// Collisions within CollisionDelay seconds of the last damaging one are ignored.
    /// </summary>
    float LastHitTime = float.NegativeInfinity;
    const float CollisionDelay = 0.7f;
    public System.Action OnDie;
    private System.Action OnHealthModified;
    public FinalJob finalJob;

    bool IsDead = false;
    public enum FinalJob { Deactive, Destroy, PullOver }
    private void OnLevelWasLoaded(int level)
    {
        Health = 100;
        MultiPlier = 1;
        IsDead = false;
    }

    private void Start()
    {
        IsDead = false;
    }

    public void Register(System.Action action)
    {
        if (OnHealthModified == null)
            OnHealthModified = action;
        else
            OnHealthModified += action;

    }
    public void UnRegister(System.Action action)
    {
        OnHealthModified -= action;
    }
    public float GetHealth()
    {
        return Health;
    }
    public GameObject Owner
    {
        get { return gameObject; }
    }
    public void ModifyHealth(float value)
    {
        if (IsDead)
            return;

        // Damage is scaled by MultiPlier and divided by Shield; a DecreaseRate of zero or less
        // cancels all damage.
        Health -= value * MultiPlier * (DecreaseRate>0?1:0) / Shield ;
        if (OnHealthModified != null)
            OnHealthModified();


        if (Health <= 0)
            Die();

    }
    private void Die()
    {
        if (OnDie != null)
            OnDie();
        // PullOver hands the object over to CarMove.Crash.
        if (finalJob == FinalJob.PullOver)
        {
            CarMove controller = GetComponent<CarMove>();
           controller.Crash();
        }
        else if(finalJob == FinalJob.Destroy)
        {
            // Returns early because the object is gone; IsDead is set first.
            IsDead = true;
            Destroy(gameObject);
            return;
        }else
        {
            CarMove controller = GetComponent<CarMove>();
            if (controller != null)
                controller.enabled = false;
            DozdMoveMentAI ai = GetComponent<DozdMoveMentAI>();
            if (ai != null)
                ai.enabled = false;
            // Deactive disables movement and AI and lifts the object to y 50000 instead of
            // destroying it.
            transform.position = new Vector3(transform.position.x, 50000, transform.position.z);
        }

        IsDead = true;
    }

    void OnCollisionEnter(Collision collision)
    {

        if (Time.time - LastHitTime < CollisionDelay)
            return;

        // Prefers the collider on the other object's root, falling back to the one actually hit.
        Collider col = collision.transform.root.GetComponent<Collider>();
        if (col == null)
            col = collision.collider;

        // Triggers and objects tagged like this object's root cause no damage.
        if (col.isTrigger || col.CompareTag(transform.root.tag))
            return;


        float CurVel = GetComponent<Rigidbody>().velocity.magnitude;
        // The share is the other body's part of the combined speed, or own speed over MaxVelDif
        // when it has no Rigidbody, clamped to 0.1..1. With both at 20 the share is 0.5, which is
        // 4 damage at DecreaseRate 8. Against Traffic, 0.5 × 3.4 clamps to 1, giving 8.
        float Percentage = CurVel / MaxVelDif;
        if (col.GetComponent<Rigidbody>() != null)
        {
            Percentage = col.GetComponent<Rigidbody>().velocity.magnitude / Mathf.Max(col.GetComponent<Rigidbody>().velocity.magnitude + CurVel, Mathf.Epsilon);
            if (col.CompareTag("Traffic"))
            {
                Percentage *= 3.4f;
            }
        }
        float damageShare = Mathf.Clamp(Percentage, 0.1f, 1f);
        ModifyHealth(damageShare * DecreaseRate);

        LastHitTime = Time.time;






    }



}
