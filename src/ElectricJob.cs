/*
 * While attached, this takes over a car. It disables the car's DozdMoveMentAI, and each LateUpdate
 * it forces acceleration, releases the brake and steers by SteerValue. Once x goes beyond ±5.7,
 * steering becomes zero, and nothing sets it back. The AI is re-enabled when the component is
 * destroyed.
 */
using UnityEngine;

public class ElectricJob : MonoBehaviour
{

    CarMove carMove;
    DozdMoveMentAI AI;
    public float SteerValue = 1f;
    
    void Start()
    {
        carMove = GetComponent<CarMove>();
        AI = GetComponent<DozdMoveMentAI>();
        if (AI != null)
            AI.enabled = false;
    }

    void LateUpdate()
    {
        carMove.accelerating = true;
        carMove.Steer = SteerValue;    
        carMove.braking = false;
        
        // Steer is applied before this check, so a SteerValue of zero only takes effect on the
        // next frame.
        if (transform.position.x > 5.7f)
        {
            SteerValue = 0;
        }
        else if (transform.position.x < -5.7f)
        {
            SteerValue = 0;
        }
    }

    void OnDestroy()
    {
        if (AI != null)
            AI.enabled = true;
    }
}
