using UnityEngine;

/// <summary>
/// Helicopter flight: follows Target from YOffset above and a little behind, and faces the way the
/// target is heading.
/// </summary>
public class CopterAI : MonoBehaviour
{
    public Transform Target;
    public float YOffset = 12f;

    const float ZOffset = -6f;
    const float FollowLerp = 2f;

    void Update()
    {
        if (Target == null)
            return;
        Vector3 goal = Target.position + new Vector3(0f, YOffset, ZOffset);
        // Eases toward the goal, e.g. a gap of 10 closes by about 0.4 in a 0.02 s frame.
        transform.position = Vector3.Lerp(transform.position, goal, FollowLerp * Time.deltaTime);
        Vector3 look = Target.position - transform.position;
        look.y = 0;
        if (look.sqrMagnitude > 0.01f)
            transform.rotation = Quaternion.LookRotation(look, Vector3.up);
    }
}
