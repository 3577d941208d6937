/*
 * Steers a pursued car between fixed lanes so it avoids obstacles and outruns its target. It does
 * this through the CarMove controller and the base class's lane data. FindBestLine runs on a
 * repeating timer and picks LineIndex, while Update adjusts the speed cap, steers toward that lane
 * and decides when to fire nitro. Sustained side contact with the target starts a short brake
 * coroutine. That coroutine sets the shared braking flag, which overrides acceleration in
 * MoveToBestLine and blocks nitro.
 */
using System;
using System.Collections;

using UnityEngine;
using System.Collections.Generic;

public class EvadeAI : DozdMoveMentAI
{
    private float NitroUseMeter;

    public bool NitroAvailable = true;
    /// <summary>
    /// Random threshold in seconds for NitroUseMeter, rerolled in the range 0 to 0.5 after each
    /// nitro use.
    /// </summary>
    float NitroFillUpLimit = 1;

    private Transform myTransform;
    float NormalMaxSpeed;

    float InBehindTime;
    float collidingTime;
    bool braking;

    protected override void Start()
    {
        IshittingTarget = false;
        CanHitFromSide = false;

        controller = GetComponent<CarMove>();
        controller.canStop = false;

        NormalMaxSpeed = controller.maxSpeed;
        NitroFillUpLimit = UnityEngine.Random.Range(0.0f, 0.5f);
        myTransform = transform;

        UpdateSpeed();

        // The random initial delay staggers lane evaluation across cars. After it, FindBestLine
        // runs every 0.05 seconds.
        InvokeRepeating("FindBestLine", UnityEngine.Random.Range(0f, 0.1f), 0.05f);
    }

    protected override void UpdateSpeed()
    {
        controller.CurrentMinSpeed = MinSpeed;

        if (Target == null)
            return;

        // Falling more than 8 units behind the target in z arms a 4-second catch-up window, which
        // counts down once the car is no longer that far behind.
        if(myTransform.position.z + 8 < Target.position.z)
            InBehindTime = 4;
        else
            InBehindTime -= UnityEngine.Time.deltaTime;

        if (InBehindTime > 0)
        {
            // During catch-up the speed cap moves toward the larger of the target's speed plus 20
            // and the normal maximum. The step is 0.5/deltaTime, for example 25 per call at 0.02
            // seconds per frame.
            float m = Mathf.Max(TargetCarMove.FakeSpeedInKm + 20, NormalMaxSpeed);
            controller.maxSpeed = Mathf.MoveTowards(controller.maxSpeed, m, 0.5f / Time.deltaTime);

        }
        else
            controller.maxSpeed = NormalMaxSpeed;
    }

    protected override void FindBestLine()
    {
        if (!enabled)
            return;

        float[] weights = new float[DozdMoveMentAI.LinesX.Length];

        float min = Mathf.Infinity;
        int minInd = -1;

        for (int i = 0; i < DozdMoveMentAI.LinesX.Length; ++i)
        {
            weights[i] = 0;
            RaycastHit hitinfo;
            // Each lane is probed with a forward ray at this car's z. A near obstacle adds
            // 1/distance, so an obstacle 10 ahead adds 0.1 and one 2 ahead adds 0.5.
            if (Physics.Raycast(new Vector3(DozdMoveMentAI.LinesX[i], 0.5f, myTransform.position.z), Vector3.forward, out hitinfo, RayCastDist))
            {
                float dist = Mathf.Abs(hitinfo.point.z - myTransform.position.z);
                weights[i] += 1.0f / dist;
            }

            // Lateral distance to the lane, scaled by ChangeLineWeight, is added to the weight, so
            // nearby lanes win ties. The lane with the smallest total weight is chosen.
            weights[i] += ChangeLineWeight * Mathf.Abs(myTransform.position.x - DozdMoveMentAI.LinesX[i]);

            if (weights[i] < min)
            {
                minInd = i;
                min = weights[i];
            }
        }

        LineIndex = minInd;
    }

    protected void MoveToBestLine()
    {
        // The lateral error is clamped to ±1 and becomes the steering target.
        float needTurnValue = Mathf.Clamp(DozdMoveMentAI.LinesX[LineIndex] - myTransform.position.x, -1, 1);

        // Steering that points the opposite way is reset to zero, so the car does not have to
        // unwind it gradually.
        if (needTurnValue * controller.Steer < 0)
            controller.Steer = 0;

        var canChange = CanChangeLine(needTurnValue, true);

        // Steering moves toward the target at 2 units per second. When CanChangeLine refuses, the
        // wheel is held straight and the car still accelerates.
        float newSteer = Mathf.MoveTowards(controller.Steer, needTurnValue, (2) * Time.deltaTime);

        if (CurDistToFront > MinDistToFrontCar)
        {
            controller.Steer = newSteer;
            if (canChange)
                Acclerate();
            else
            {
                controller.Steer = 0;
                Acclerate();
            }
        }
        else
        {
            Acclerate();
            if (canChange)
                controller.Steer = newSteer;
            else
                controller.Steer = 0;
        }
        
        // The brake coroutine overrides whatever acceleration was set above.
        if (braking)
        {
            controller.accelerating = false;
            controller.braking = true;
        }
    }

    bool IsTargetNear()
    {
        if (Target == null)
            return false;
        return Mathf.Abs(myTransform.position.z - Target.position.z) < 12;
    }
    void UpdateNitroStat()
    {
        if (Target == null)
            return;
        // Nitro can start only when it is not already burning and the tank is more than half full.
        NitroAvailable = !controller.nitroInUse && controller.nitroVolume > 0.5f;

        if (!NitroAvailable)
            return;

        // The meter fills only while the target is within 12 units in z. Once the meter passes the
        // random threshold, nitro fires unless the car is braking.
        if (IsTargetNear() && controller.nitroVolume > 0.2f)
            NitroUseMeter += Time.deltaTime;

        if (NitroUseMeter > NitroFillUpLimit && !braking)
        {
            controller.nitroInUse = true;
            NitroAvailable = false;
            NitroUseMeter = 0;
            NitroFillUpLimit = UnityEngine.Random.Range(0.0f, 0.5f);
        }
    }


    protected override void Update()
    {
        UpdateSpeed();
        FindDistanceToFront();

        MoveToBestLine();
        UpdateNitroStat();
    }

    public void OnCollisionExit(Collision collision)
    {
        if (collision.transform == Target)
        {
            collidingTime = 0;
        }
    }

    public void OnCollisionStay(Collision collision)
    {
        var normal = collision.contacts[0].normal;
        // Counts only contacts whose normal is mostly sideways: |dot with right| > 0.75 means
        // within about 41 degrees of the x axis. More than 0.6 seconds of such contact starts a
        // brake.
        if((collision.transform == Target) && !braking && Mathf.Abs(Vector3.Dot(normal, Vector3.right)) > 0.75f)
        {
            collidingTime += Time.deltaTime;
            if (collidingTime > 0.6f)
            {
                braking = true;
                StartCoroutine(DoBrake());
            }
        }
    }

    IEnumerator DoBrake()
    {
        braking = true;
        controller.accelerating = false;
        controller.braking = true;
        yield return new WaitForSeconds(0.3f);
        // After 0.3 seconds the brake flag and contact timer are cleared, so another braking
        // episode can start.
        braking = false;
        collidingTime = 0;
    }

}
