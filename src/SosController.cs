/*
 * Turns a spawned SOS vehicle into an ally that hunts Enemy-tagged targets. Start adds health with
 * a health bar and a position indicator, raises the speed and brake limits, calls CarMove.Awake
 * again and connects target updates to the AI. Each Update adjusts the vehicle's speed limit from
 * the z gap to its target, so it closes in and then keeps pace. The vehicle is destroyed whenever
 * a level loads.
 */
using UnityEngine;

public class SosController : BaseTargetFinder
{
    DozdMoveMentAI AI;
    CarMove myCarMove;
    const float MAX_SPEED_LIMIT = 250f;
    protected override void Start()
    {
        var health = gameObject.AddComponent<EnemyHealth>();
        health.DecreaseRate = 15f;
        GameManagerAgent.CreateHealthBarForObject(health);
        
        var indicator = GameManagerAgent.CreatePositionIndicatorForObject(transform);
        indicator.SetTweenColors(Color.white, Color.yellow);
        indicator.SetBaseColor(Color.gray);
        
        // Setting FinalJob to Destroy means the vehicle is removed when its health runs out.
        health.finalJob = EnemyHealth.FinalJob.Destroy;

        AI = GetComponent<DozdMoveMentAI> ();
        myCarMove = GetComponent<CarMove>();
        myCarMove.maxSpeed = MAX_SPEED_LIMIT;
        myCarMove.BrakeReduceSpeed = 100;
        myCarMove.Awake();
        OnTargetUpdate += OnTargetUpdateFunction;
        base.Start();
    }

    void OnLevelWasLoaded(int level)
    {
        Destroy(gameObject);   
    }


    protected override string GetTargetTag()
    {
        return "Enemy";
    }

    protected override bool IsEnabled()
    {
        // Target finding runs only while the AI is enabled, so something that disables the AI,
        // such as ElectricJob, also stops retargeting.
        return AI.enabled;
    }

    void OnTargetUpdateFunction()
    {
        // A null FindedTarget is passed on as is, which leaves the AI with no target.
        AI.Target = FindedTarget;
    }


    void Update()
    {
        if (FindedTarget == null)
            return;
        var carMove = FindedTarget.GetComponent<CarMove>();
        if (carMove != null)
        {
            if (myCarMove != null)
            {
                // A positive gap means the target is ahead along z. Above 30, the vehicle speeds
                // toward the 250 cap. From 5 to 30, it aims for the target's speed plus 5. From -1
                // to 5, it matches the target's speed. Further behind, it aims for the target's
                // speed minus 5 with a faster step.
                float dist = carMove.transform.position.z - transform.position.z;
                float currentVelocity = myCarMove.RealVelocityInKm;
                if (dist > 30)
                {
                    // MoveTowards limits the change to 80 km/h per second. For example, from 100
                    // toward 250 with a deltaTime of 0.02, the limit becomes 101.6.
                    myCarMove.LimitSpeed(Mathf.MoveTowards(currentVelocity, MAX_SPEED_LIMIT, 80 * Time.deltaTime));
                }
                else if (dist > 5)
                {
                    myCarMove.LimitSpeed(Mathf.MoveTowards(currentVelocity, Mathf.Min(carMove.RealVelocityInKm + 5, MAX_SPEED_LIMIT), 80 * Time.deltaTime));
                }
                else if (dist > -1)
                {
                    myCarMove.LimitSpeed(Mathf.MoveTowards(currentVelocity, Mathf.Min(carMove.RealVelocityInKm, MAX_SPEED_LIMIT), 80 * Time.deltaTime));
                }
                else
                {
                    myCarMove.LimitSpeed(Mathf.MoveTowards(currentVelocity, Mathf.Min(carMove.RealVelocityInKm - 5, MAX_SPEED_LIMIT), 100 * Time.deltaTime));
                }
            }
        }
    }
}
