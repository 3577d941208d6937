/*
 * Drives an AI vehicle between four fixed lane centres through a CarMove controller. FindBestLine
 * runs every 0.05 seconds, picks the lowest-weighted lane from forward raycasts and fills
 * MinDistLines and collidersInLines. Each frame, Car types with a target may override that lane
 * through HitTarget or HitFromSide. Update then measures the gap ahead, sets the minimum speed and
 * calls MoveToBestLine. That method steers and throttles, and sideways raycasts stop it moving
 * into occupied space.
 */
using UnityEngine;

public class DozdMoveMentAI : MonoBehaviour
{
    public enum Type
    { Car, Motor }

    public static float[] LinesX = new float[] { -5.8f, -1.7f, 1.7f, 5.8f };
    public int LineIndex;
    protected float CurDistToFront;
    public LayerMask mask;
    public bool IshittingTarget;
    public Type type;
    protected float[] MinDistLines;
    protected Collider[] collidersInLines;
    protected CarMove controller;
    /// <summary>
    /// RayCastDist is the forward scan range per lane. MinDistToFrontCar is both the forward gap
    /// ray length and the braking threshold. MinimumDistForChangeLine is the clear distance a lane
    /// needs before it may be crossed.
    /// </summary>
    public float ChangeLineWeight = 0.05f, RayCastDist = 30, MinDistToFrontCar = 40, MinimumDistForChangeLine = 20;
    private float SleepTime;
    public bool CanHitFromSide = true;
    public float MinSpeed = 10f;
    private float HitFromSideSleepSize = 0.5f;
    protected Transform target;
    protected CarMove TargetCarMove;


    public Transform Target
    {
        get { return target; }
        set
        {
            target = value;
            if (target != null)
            {
                TargetCarMove = target.GetComponent<CarMove>();
            }
        }
    }

    float[] LineWeights;

    protected virtual void Start()
    {
        mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));

        controller = GetComponent<CarMove>();
        controller.canStop = false;
        InvokeRepeating("FindBestLine", 0.0f, 0.05f);
        MinDistLines = new float[4];
        collidersInLines = new Collider[4];
        controller.CurrentMinSpeed = 10f;
       
    }
    /// <summary>
    /// Tries to take the target's lane so MoveToBestLine steers straight at it. It gives up if
    /// already in that lane, or if that lane holds something other than the target and the target
    /// is over 2 away in z. It also gives up if a lane crossed on the way has too little clear
    /// distance, or if the sideways ray to the lane centre is blocked.
    /// </summary>
    protected virtual void HitTarget()
    {
        int TargetLine = GetLine(Target.position.x);
        IshittingTarget = false;
        if (LineIndex == TargetLine) return;


        if (collidersInLines[TargetLine] != Target.GetComponent<Collider>() && collidersInLines[TargetLine] != null)
        {
            if (Mathf.Abs(transform.position.z - Target.position.z) > 2)
                return;
        }
        // Checks only the lanes strictly between the two. From lane 0 to 3 it checks lanes 1 and
        // 2; from lane 1 to 2 it checks none.
        int BestNext = LineIndex + (int)Mathf.Sign(TargetLine - LineIndex);
        while (true)
        {
            if (BestNext < 0)
                break;
            if (BestNext >= LinesX.Length)
                break;
            if (BestNext == TargetLine) break;

            if (MinDistLines[BestNext] < MinimumDistForChangeLine)
                return;

            BestNext += (int)Mathf.Sign(TargetLine - LineIndex);

            if (BestNext == TargetLine) break;

        }
        if (!CanAbsChangeLine(LinesX[TargetLine] - transform.position.x))
            return;

        LineIndex = TargetLine;

        IshittingTarget = true;
    }

    private void HitFromSide()
    {

        // Gives up while the target is more than 10 ahead in z or during a sleep. When level with
        // the target in z (within 2.5), it sleeps for 0.5 seconds.
        if (!CanHitFromSide || Target.position.z - transform.position.z > 10 || Time.time < SleepTime)
            return;
        if (Mathf.Abs(Target.position.z - transform.position.z) < 2.5f)
        {
            SleepTime = Time.time + HitFromSideSleepSize;
            return;
        }

        int TargetLine = GetLine(Target.position.x);
        int BestIndex = -1;
        float BestDist = 0;

        int BestNext = TargetLine - 1;
        if (BestNext > 0 && MinDistLines[BestNext] > BestDist)
        {
            BestIndex = BestNext;
            BestDist = MinDistLines[BestIndex];
        }

        BestNext = TargetLine + 1;
        if (BestNext < LinesX.Length && MinDistLines[BestNext] > BestDist)
        {
            BestIndex = BestNext;
            BestDist = MinDistLines[BestIndex];
        }



        // The chosen neighbour of the target's lane needs at least MinimumDistForChangeLine clear
        // and an unobstructed sideways ray to its centre. Clearing IshittingTarget makes the car
        // steer to that lane centre rather than at the target.
        if (BestDist < MinimumDistForChangeLine || BestIndex == -1 || !CanAbsChangeLine(LinesX[BestIndex] - transform.position.x))
            return;


        IshittingTarget = false;
        LineIndex = BestIndex;



    }

    /// <summary>
    /// Scores every lane, lower being better, and stores the best in LineIndex. The scores and
    /// clear distances it keeps are read later by the lane-change checks.
    /// </summary>
    protected virtual void FindBestLine()
    {
        if (!enabled)
            return;

        if (LineWeights == null) LineWeights = new float[LinesX.Length];

        float BestWeight = float.PositiveInfinity;
        int BestLine = -1;
        int TargetLine = -1;
        // A Motor within 12 in z of its target gives the target's lane infinite weight. Because of
        // the strict comparison below, that lane is never picked.
        if (Target != null && type == Type.Motor)
        {
            if (Mathf.Abs(Target.position.z - transform.position.z) < 12)
            {
                TargetLine = GetLine(Target.position.x);
            }
        }

        for (int i = 0; i < LinesX.Length; i++)
        {
            if (TargetLine == i)
            {
                LineWeights[i] = float.PositiveInfinity;
                MinDistLines[i] = float.NegativeInfinity;
                continue;
            }
            LineWeights[i] = 0;
            MinDistLines[i] = float.PositiveInfinity;
            RaycastHit hit;
            // Casts forward from this lane's centre at the car's z. A hit adds 1/distance, so
            // nearer blockers cost more; a clear lane adds only 1/RayCastDist.
            if (Physics.Raycast(new Vector3(LinesX[i], 0.5f, transform.position.z), Vector3.forward, out hit, RayCastDist, mask, QueryTriggerInteraction.Ignore))
            {
                collidersInLines[i] = hit.collider;
                float Dist = Mathf.Abs(hit.point.z - transform.position.z);
                LineWeights[i] += 1f / Dist;
                MinDistLines[i] = Dist;

                if (hit.transform.root.CompareTag(gameObject.tag))
                {
                    MinDistLines[i] /= 4;
                }

                // For the Car type, a target seen less than 25 ahead cuts that lane's weight by
                // 0.1 and marks the lane fully clear, favouring it.
                if (Target != null && type == Type.Car)
                    if (hit.collider.transform == Target)
                    {
                        if (Target.position.z - transform.position.z < 25)
                        {
                            LineWeights[i] = 1 / Dist - 0.1f;
                            MinDistLines[i] = float.PositiveInfinity;
                        }
                    }





            }
            else
            {
                collidersInLines[i] = null;
                MinDistLines[i] = float.PositiveInfinity;
                LineWeights[i] += 1f / RayCastDist;
            }

            // Each unit of sideways distance adds ChangeLineWeight. Worked example at x -1.7: the
            // own lane with a car 10 ahead scores 0.1, and the empty lane at 1.7 scores 1/30 +
            // 0.05 × 3.4 ≈ 0.203, so the car stays. With the blocker 4 ahead the own lane scores
            // 0.25, and the car moves.
            LineWeights[i] += ChangeLineWeight * Mathf.Abs(transform.position.x - LinesX[i]);



            // In a two-way game lanes 0 and 1 carry a small extra cost, so they lose ties and
            // near-ties.
            if (GameManager.Instance.IsTowWayGame && i < 2) LineWeights[i] += 0.005f;

            if (LineWeights[i] < BestWeight)
            {
                BestLine = i;
                BestWeight = LineWeights[i];
            }
        }

        LineIndex = BestLine;


    }

    protected void Acclerate()
    {
        controller.accelerating = true;
        controller.braking = false;
    }

    protected void Brake()
    {
        controller.accelerating = false;
        controller.braking = true;
        // Beyond 100 behind its target, the car accelerates even when told to brake.
        if (Target != null)
            if (Target.position.z - transform.position.z > 100)
            {
                controller.braking = false;
                controller.accelerating = true;
            }
    }
    protected void NorBrackeNorAcc()
    {
        controller.accelerating = false;
        controller.braking = false;
    }

    /// <summary>
    /// Drops the controller's minimum speed to 5 once the target is more than 1 behind in z,
    /// otherwise restores MinSpeed.
    /// </summary>
    protected virtual void UpdateSpeed()
    {
        if (Target == null)
            return;

        bool targetInBehind = Target.position.z + 1 < transform.position.z;

        if (targetInBehind)
        {
            controller.CurrentMinSpeed = 5f;
        } else
        {
            controller.CurrentMinSpeed = MinSpeed;
        }
    }

    protected virtual bool TargetInBehind()
    {
        if (Target == null)
        {
            controller.CurrentMinSpeed = MinSpeed;
            return false;
        }
        bool targetInBehind = Target.position.z + 1  < transform.position.z;
        return targetInBehind;
    }

    /// <summary>
    /// Returns the nearest lane centre's index; on a tie the lower index wins, so x 0 gives lane 1.
    /// </summary>
    protected int GetLine(float x)
    {
        int BestLine = -1;
        float BestDist = float.PositiveInfinity;
        for (int g = 0; g < LinesX.Length; g++)
            if (Mathf.Abs(LinesX[g] - x) < BestDist)
            {
                BestDist = Mathf.Abs(LinesX[g] - x);
                BestLine = g;
            }

        return BestLine;
    }
    /// <summary>
    /// Moves to the Best Line, and if The Target Is Found Hit It
    /// </summary>
    protected virtual void MoveToBestLine()
    {


        // Aims at the lane centre, or at the target's x while hitting it, clamped to ±1. If this
        // flips sign against the current steer, the steer is reset to zero first.
        float Steer = Mathf.Clamp(LinesX[LineIndex] - transform.position.x, -1, 1);
        if (IshittingTarget)
            Steer = Mathf.Clamp(Target.position.x - transform.position.x, -1, 1);


        if (Steer * controller.Steer < 0)
        {
            controller.Steer = 0;
        }

        bool CanPotentiallyChangeLine = CanChangeLine(Steer);
        float PotentialNextsSteer = Mathf.MoveTowards(controller.Steer, Steer, 2f * Time.deltaTime);

        // The forward ray reaches only MinDistToFrontCar, so this holds when nothing ahead was hit
        // or the hit was ignored; otherwise the car brakes.
        if (CurDistToFront > MinDistToFrontCar)
        {
            controller.Steer = PotentialNextsSteer;
            if (CanPotentiallyChangeLine)
            {
                if (!TargetInBehind())
                    Acclerate();
                else
                {
                    // With the target behind, the z speeds are compared. Being over 10 ahead or
                    // over 7 faster brakes, being over 5 slower accelerates, and anything else
                    // coasts.
                    float Distacne = this.GetComponent<Rigidbody>().velocity.z - Target.GetComponent<Rigidbody>().velocity.z;
                    if (transform.position.z - Target.position.z > 10 || Distacne > 7)
                        Brake();
                    else if (Distacne < -5)
                        Acclerate();
                    else
                        NorBrackeNorAcc();
                }
            }
            else
            {
                controller.Steer = 0;
                NorBrackeNorAcc();
            }
        }
        else
        {
            Brake();
            if (CanPotentiallyChangeLine)
                controller.Steer = PotentialNextsSteer;
            else
                controller.Steer = 0;
        }

    }

    /// <summary>
    /// Casts sideways for exactly the given offset and treats a hit on the target as clear. Offsets
    /// within 0.01 count as clear.
    /// </summary>
    protected bool CanAbsChangeLine(float direction)
    {
        if (Mathf.Abs(direction) <= 0.01)
            return true;

        Vector3 start = new Vector3(transform.position.x, 0.5f, transform.position.z);
        Vector3 RayCastDirection = direction * Vector3.right;
        RayCastDirection.Normalize();

        float RayLength = Mathf.Abs(direction);

        if (RayLength <= 0)
            return true;

        RaycastHit Hit;


        if (Physics.Raycast(start, RayCastDirection, out Hit, RayLength, mask, QueryTriggerInteraction.Ignore))
        {

            if (Target != null)
                if (Hit.transform == Target)
                {
                    return true;
                }

            return false;
        }

        return true;
    }


    /// <summary>
    /// Only the sign of direction matters here: the ray spans the distance to the current LineIndex
    /// centre. A target hit counts as clear only for the Car type with CanHitTarget.
    /// </summary>
    protected bool CanChangeLine(float direction, bool CanHitTarget = true)
    {
        if (Mathf.Abs(direction) <= 0.01)
            return true;

        Vector3 start = new Vector3(transform.position.x, 0.5f, transform.position.z);
        Vector3 RayCastDirection = direction * Vector3.right;
        RayCastDirection.Normalize();

        float RayLength = Mathf.Abs(transform.position.x - LinesX[LineIndex]);

        if (RayLength <= 0)
            return true;

        RaycastHit Hit;


        if (Physics.Raycast(start, RayCastDirection, out Hit, RayLength, mask, QueryTriggerInteraction.Ignore))
        {

            if (Target != null)
                if (Hit.transform == Target)
                    if (type == Type.Car)
                        if (CanHitTarget)
                        {
                            return true;
                        }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Stores the z gap to the first hit ahead within MinDistToFrontCar. The result is infinity
    /// when nothing is hit, or when the hit is the target or shares this object's tag.
    /// </summary>
    protected virtual void FindDistanceToFront()
    {
        Vector3 start = new Vector3(transform.position.x, 0.5f, transform.position.z);

        RaycastHit Hit;
        CurDistToFront = float.PositiveInfinity;
        if (Physics.Raycast(start, Vector3.forward, out Hit, MinDistToFrontCar, mask, QueryTriggerInteraction.Ignore))
        {
            if ((Target != null && Hit.collider.transform == Target) || Hit.transform.root.CompareTag(gameObject.tag))
            {
                CurDistToFront = float.PositiveInfinity;
                return;
            }
            CurDistToFront = Mathf.Abs(Hit.point.z - transform.position.z);
        }

    }
    /// <summary>
    /// HitFromSide runs after HitTarget and can replace its lane in the same frame. The gap is
    /// measured before MoveToBestLine reads it.
    /// </summary>
    protected virtual void Update()
    {
        if (Target != null && type == Type.Car)
        {
            HitTarget();
            HitFromSide();
        }

        FindDistanceToFront();
        UpdateSpeed();

        MoveToBestLine();


    }
}
