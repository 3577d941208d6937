/*
 * Decays a momentum vector by a constant amount each physics step and caps its size.
 */
using UnityEngine;

public class ImpactMomentum : MonoBehaviour {

    public Vector3 Momentum = Vector3.zero;

    public float DragCoef = 14;

    void FixedUpdate()
    {
        Vector3 MDir = Momentum.normalized;
        // Below a magnitude of about 0.32 the vector snaps to zero. Otherwise, with DragCoef 14
        // and a 0.02 s step, it shrinks by 0.28 per step.
        if (Momentum.sqrMagnitude <= 0.1)
        {
            Momentum = Vector3.zero;
        }
        else
        {
            Momentum -= DragCoef * MDir * Time.fixedDeltaTime;
        }

        if(Momentum.magnitude >= 15)
        {
            // A magnitude of 15 or more is cut back to 14 in the same direction.
            Momentum = MDir * 14;
        }
    }
}
