/*
 * Spawns a trail from the Visuals/NitroTrailRight resource under this object and shows it only
 * while the parent CarMove reports nitro in use.
 */
using UnityEngine;

public class NitroTrailEffect : MonoBehaviour
{
    private CarMove carMove;

    private TrailRenderer trail;

    private void Start()
    {
        carMove = base.GetComponentInParent<CarMove>();
        GameObject gameObject = Object.Instantiate(Resources.Load<GameObject>("Visuals/NitroTrailRight"));
        gameObject.transform.SetParent(base.transform);
        gameObject.transform.localPosition = Vector3.zero;
        trail = gameObject.GetComponent<TrailRenderer>();
    }

    private void Update()
    {
        // The trail is set every frame, so it follows nitroInUse without any events.
        trail.enabled = carMove.nitroInUse;
    }
}
