/*
 * Drives an escort car that stays behind the car it protects. It turns to ramming the nearest
 * player or SOS car when that car gets within HitRange of the protected one. Each frame GetState
 * picks Protecting or Fighting. Fighting hands lane choice and movement to the base
 * DozdMoveMentAI, and Protecting uses the overrides here. The protected car comes from a
 * ScortTargetFinder added in Start through OnProtectedUpdate. The candidate list is rebuilt on SOS
 * spawns and level loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScortAI : DozdMoveMentAI
{
    enum State
    {
        Protecting,
        Fighting,
    }

    float UpdateFillUp = 0f;
    const float UpdateRate = 0.1f;
    private Transform ProtectedCar;
    private ScortTargetFinder targetFinder;

    State state = State.Protecting;

    private Transform myTransform;
    private float NormalMaxSpeed;

    /// <summary>
    /// PersuitRange is how far the escort may be from the protected car before it ignores targets.
    /// HitRange is the target-to-protected-car distance that triggers Fighting.
    /// </summary>
    float PersuitRange = 100f;
    float HitRange = 70;
    float DistToTarget = Mathf.Infinity;
    List<Transform> PotentialTargets = new List<Transform>();
    protected void Start()
    {
        controller = GetComponent<CarMove>();
        controller.canStop = false;
        NormalMaxSpeed = controller.maxSpeed;
        // FindBestLine indexes both arrays by lane up to LinesX.Length, so these sizes bound the
        // lane count to four.
        MinDistLines = new float[4];
        collidersInLines = new Collider[4];
        controller.CurrentMinSpeed = 10f;
        targetFinder = gameObject.AddComponent<ScortTargetFinder>();
        targetFinder.scortAI = this;
        myTransform = transform;
        UpdatePotentialTargets();
  
        CareerFlowManager.GetFlowManager().OnSosSpawn += UpdatePotentialTargets;
    }

    protected override void Update()
    {
        state = GetState();

        if (state != State.Fighting)
        {
            IshittingTarget = false;
        }
        UpdateFillUp += Time.unscaledDeltaTime;
        if (UpdateFillUp > UpdateRate)
        {
            UpdateFillUp = 0f;
            // Fighting calls the base lane search explicitly, bypassing the override below that
            // lets the protected car count as passable.
            if (state == State.Fighting)
            {
                base.FindBestLine();
            }
            else
            {
                FindBestLine();
            }
        }

        if (state == State.Fighting)
        {
            base.Update();
            return;
        }

        FindDistanceToFront();
        UpdateSpeed();
        MoveToBestLine();
    }

    void OnDestroy()
    {
        var flowManager = CareerFlowManager.GetFlowManager();
        if (flowManager != null)
        {
            flowManager.OnSosSpawn -= UpdatePotentialTargets;
        }
    }

    void OnLevelWasLoaded()
    {
        Invoke(nameof(UpdatePotentialTargets), UpdateRate);
    }

    public void OnProtectedUpdate(Transform FindedTarget)
    {
        ProtectedCar = FindedTarget;
    }

    /// <summary>
    /// With no protected car, the escort fights with a null Target. Farther than PersuitRange from
    /// that car, it protects. Otherwise it picks the nearest candidate and fights only if that
    /// candidate is under HitRange from the protected car. Example: protected car 40 away and
    /// target 60 from it gives Fighting.
    /// </summary>
    State GetState()
    {
        if (ProtectedCar == null)
        {
            Target = null;
            return State.Fighting;

        }
        if (Vector3.Distance(myTransform.position, ProtectedCar.position) > PersuitRange)
        {
            return State.Protecting;
        }

        // Target is refreshed only on this path, so it keeps its last value while the escort is
        // beyond PersuitRange.
        FindBestTarget();
        if (Target == null)
        {
            return State.Protecting;

        }

        if (Vector3.Distance(ProtectedCar.position, Target.position) < HitRange)
        {
            return State.Fighting;
        }

        return State.Protecting;

    }

    /// <summary>
    /// While protecting, "behind" refers to the protected car: the result is true when its z is
    /// below this car's z.
    /// </summary>
    protected override bool TargetInBehind()
    {
        if (state == State.Fighting)
        {
            return base.TargetInBehind();
        }

        if (ProtectedCar == null)
        {
            return false;
        }

        return ProtectedCar.position.z < myTransform.position.z;
    }

    private void FindBestTarget()
    {
        Transform target = null;
        DistToTarget = Mathf.Infinity;

        for (int i = 0; i < PotentialTargets.Count; i++)
        {
            if (PotentialTargets[i] == null)
            {
                continue;
            }
            float deltaDist = Vector3.Distance(myTransform.position, PotentialTargets[i].position);
            if (deltaDist < DistToTarget)
            {
                DistToTarget = deltaDist;
                target = PotentialTargets[i];
            }

        }
        Target = target;

    }
    /// <summary>
    /// Candidates are the Player-tagged object plus every SOS-tagged object with an enabled
    /// CarMove. The list is cleared first, so disabled cars drop out.
    /// </summary>
    void UpdatePotentialTargets()
    {
        PotentialTargets.Clear();
        var Max = GameObject.FindWithTag("Player");
        if (Max != null)
        {
            PotentialTargets.Add(Max.transform);
        }
        var Sos = GameObject.FindGameObjectsWithTag("SOS");
        for (int i = 0; i < Sos.Length; i++)
        {
            var Car = Sos[i].GetComponent<CarMove>();
            if (Car == null || !Car.enabled)
            {
                continue;
            }
            PotentialTargets.Add(Sos[i].transform);
        }
    }
    private void UpdateSpeedForCop()
    {
        if (Target == null)
        {
            controller.maxSpeed = NormalMaxSpeed;
            return;
        }

        float Offset = 0.5f;
        float TargetPos = Target.position.z + Offset;
        float Delta = TargetPos - myTransform.position.z;
        Delta = Mathf.Clamp(Delta * 10f, -50, 50f);
        // Example: 3 units behind the target gives Delta (3+0.5)*10 = 35, aiming at FakeSpeedInKm
        // + 35. The step is 0.7*30 = 21 per second, and the rate never drops below 0.4*30 = 12.
        controller.maxSpeed = Mathf.MoveTowards(controller.maxSpeed, TargetCarMove.FakeSpeedInKm + Delta, Mathf.Max(0.4f, Mathf.Abs(Delta) / 50) * 30 * Time.deltaTime);
    }
    /// <summary>
    /// Scores each lane with a forward raycast: a hit adds 1/distance, and the sideways cost
    /// ChangeLineWeight times the lateral gap is added after. The lowest score wins. When the
    /// component is disabled it returns early and LineIndex is unchanged.
    /// </summary>
    protected override void FindBestLine()
    {
        if (!enabled)
        {
            return;
        }

        float[] weights = new float[LinesX.Length];
        float maxWeight = Mathf.Infinity;
        int maxLineIndex = -1;
        for (int i = 0; i < LinesX.Length; i++)
        {
            weights[i] = 0;

            MinDistLines[i] = Mathf.Infinity;


            RaycastHit hit;
            if (Physics.Raycast(new Vector3(LinesX[i], 0.5f, transform.position.z), Vector3.forward, out hit, RayCastDist))
            {
                collidersInLines[i] = hit.collider;
                float delta = Mathf.Abs(hit.point.z - transform.position.z);
                weights[i] += 1 / delta;
                MinDistLines[i] = delta;

                // A target or protected car less than 25 ahead is not treated as a blocker. Its
                // score becomes 1/delta minus UpdateRate, and its gap is stored as Infinity so
                // lane changes are not held back.
                if (Target != null && type == Type.Car && hit.collider.transform == Target)
                {
                    if (Target.position.z - transform.position.z < 25f)
                    {
                        weights[i] = 1 / delta - UpdateRate;
                        MinDistLines[i] = Mathf.Infinity;
                    }
                }
                if (ProtectedCar != null && type == Type.Car && hit.collider.transform == ProtectedCar)
                {
                    if (ProtectedCar.position.z - transform.position.z < 25f)
                    {
                        weights[i] = 1 / delta - UpdateRate;
                        MinDistLines[i] = Mathf.Infinity;
                    }
                }
            }
            else
            {
                collidersInLines[i] = null;
                MinDistLines[i] = Mathf.Infinity;
            }
            weights[i] += ChangeLineWeight * Mathf.Abs(transform.position.x - LinesX[i]);
            if (weights[i] < maxWeight)
            {
                maxLineIndex = i;
                maxWeight = weights[i];
            }
        }
        LineIndex = maxLineIndex;
    }

    protected override void MoveToBestLine()
    {
        // deltaX is the lane offset clamped to [-1, 1] and also serves as the steer goal. A steer
        // pointing the opposite way is zeroed first, so the car does not keep turning away.
        float deltaX = Mathf.Clamp((LinesX[LineIndex] - transform.position.x), -1, 1);
        if (deltaX * controller.Steer < 0)
        {
            controller.Steer = 0;
        }
        bool canChangeLine = CanChangeLine(deltaX, true);
        float newSteer = Mathf.MoveTowards(controller.Steer, deltaX, 2 * Time.deltaTime);
        if (CurDistToFront > MinDistToFrontCar)
        {
            controller.Steer = newSteer;
            if (canChangeLine)
            {
                Acclerate();
            }
            else
            {
                controller.Steer = 0;
                NorBrackeNorAcc();
            }
        }
        else
        {
            NorBrackeNorAcc();
            if (canChangeLine)
            {
                controller.Steer = newSteer;
            }
            else
            {
                controller.Steer = 0;
            }
        }
    }
    protected override void UpdateSpeed()
    {
        if (state == State.Fighting)
        {
            UpdateSpeedForCop();
            return;
        }

        if (ProtectedCar == null)
        {
            controller.maxSpeed = NormalMaxSpeed;
            return;
        }
        // Aims 9 units behind the protected car. Example: sitting 2 units behind it gives Delta
        // (-9+2)*10 = -70, clamped to -50, so the speed goal is FakeSpeedInKm - 50, approached at
        // 30 per second.
        float Offset = -9;
        float TargetPos = ProtectedCar.position.z + Offset;
        float Delta = TargetPos - myTransform.position.z;
        Delta = Mathf.Clamp(Delta * 10f, -50f, 50f);
        controller.maxSpeed = Mathf.MoveTowards(controller.maxSpeed, TargetCarMove.FakeSpeedInKm + Delta, 30f * Time.deltaTime);
    }
    protected override void FindDistanceToFront()
    {
        Vector3 StartRay = new Vector3(transform.position.x, 0.5f, transform.position.z);
        CurDistToFront = Mathf.Infinity;
        RaycastHit hit;
        if (Physics.Raycast(StartRay, Vector3.forward, out hit, MinDistToFrontCar))
        {
            // A hit on the current target, or on anything whose root is tagged Enemy, counts as
            // clear road, so the escort does not slow for them.
            if (Target != null && hit.collider.transform == Target || hit.transform.root.CompareTag("Enemy"))
            {
                CurDistToFront = Mathf.Infinity;
                return;
            }

            CurDistToFront = Mathf.Abs(hit.point.z - transform.position.z);
        }
    }

    /// <summary>
    /// Tries to switch into the target's lane. It gives up in four cases: it is already there;
    /// another collider holds that lane while the target is over 2 units away in z; a lane in
    /// between is blocked closer than MinimumDistForChangeLine by something other than the
    /// protected car; or CanAbsChangeLine refuses. Only a completed switch sets IshittingTarget.
    /// </summary>
    protected override void HitTarget()
    {
        int LineToChange = GetLine(Target.position.x);
        IshittingTarget = false;
        if (LineIndex == LineToChange)
        {
            return;
        }


        if (collidersInLines[LineToChange] != Target.GetComponent<Collider>() && collidersInLines[LineToChange] != null)
        {
            if (Mathf.Abs(transform.position.z - Target.position.z) > 2)
            {
                return;
            }
        }
        // Walks the lanes strictly between the current and destination lanes, one step at a time
        // toward the destination. The bounds check ends the walk if it would leave the lane array.
        int X = LineIndex + (int)Mathf.Sign(LineToChange - LineIndex);
        while (X != LineToChange)
        {
            if (X < 0 || X >= LinesX.Length)
                break;

            if (MinDistLines[X] < MinimumDistForChangeLine && collidersInLines[X] != ProtectedCar.GetComponent<Collider>())
                return;
            X += (int)Mathf.Sign(LineToChange - LineIndex);
        }

        if (!CanAbsChangeLine(LinesX[LineToChange] - transform.position.x))
        {
            return;
        }
        LineIndex = LineToChange;
        IshittingTarget = true;
    }



}
