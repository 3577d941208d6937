/*
 * Lifts a copter clear of obstacles. Entering a trigger tagged CopterObstacle ramps the CopterAI's
 * YOffset toward EvadeYOffset and disables targeting. Leaving it ramps back to the offset captured
 * at Start and re-enables targeting.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CopterAI))]
public class CopterCrashEvader : MonoBehaviour {

    private TargetFinder targetFinder;
    private CopterAI AI;
    private float baseYOffset;

    public float EvadeYOffset = 8f;
    public float Speed = 5f;

    // Use this for initialization
    public void Start()
    {
        AI = GetComponent<CopterAI>();
        targetFinder = GetComponentInChildren<TargetFinder>();
        // The resting offset is read only once, so every exit returns to the value held at Start.
        baseYOffset = AI.YOffset;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("CopterObstacle"))
        {
            // Stopping the running ramp first keeps an enter ramp and an exit ramp from pulling
            // YOffset in opposite directions.
            StopAllCoroutines();
            StartCoroutine(ChangeYOffset(EvadeYOffset));
            targetFinder.enabled = false;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("CopterObstacle"))
        {
            StopAllCoroutines();
            StartCoroutine(ChangeYOffset(baseYOffset));
            targetFinder.enabled = true;
        }
    }

    IEnumerator ChangeYOffset(float newOffset)
    {
        // At Speed 5, a rise from 2 to 8 takes about 1.2 seconds; MoveTowards lands exactly on the
        // target, which ends the loop.
        while(Mathf.Abs(AI.YOffset - newOffset) > 0.05f)
        {
            AI.YOffset = Mathf.MoveTowards(AI.YOffset, newOffset, Speed * Time.deltaTime);
            yield return null;
        }
    }
}
