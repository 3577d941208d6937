using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Reward particles (coins, cash, gems) flying to a counter: the emitter travels from where it was
/// put to Target, raises OnFirstReach when it gets there and is removed shortly after. Unscaled
/// time, as the reward screens show while the game is paused.
/// </summary>
public class ParticleAttractor : MonoBehaviour
{
    const float TravelTime = 1f;
    const float LifeAfterReach = 1f;

    public Transform Target;
    public UnityEvent OnFirstReach = new UnityEvent();

    Vector3 start;
    float t;
    bool reached;

    void Start()
    {
        start = transform.position;
    }

    void Update()
    {
        if (Target == null)
            return;
        t += Time.unscaledDeltaTime / TravelTime;
        if (reached)
        {
            // The particles already there fade out before the emitter goes.
            if (t >= 1f + LifeAfterReach / TravelTime)
                Destroy(gameObject);
            return;
        }
        transform.position = Vector3.Lerp(start, Target.position, t);
        if (t >= 1f)
        {
            reached = true;
            OnFirstReach.Invoke();
        }
    }
}
