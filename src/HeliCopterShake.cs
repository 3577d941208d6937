/*
 * Plays the attached audio at once and shakes the camera 0.8 s later when something tagged
 * "Copter", or tagged "SOS" with a CopterAI, enters this trigger. If no camera is assigned, it
 * falls back to the parent's CameraFixed.
 */
using UnityEngine;

public class HeliCopterShake : MonoBehaviour
{
    public CameraFixed CamFix;
    public float ShakeIntensity = 0.1f;

    void Start()
    {
        if (CamFix == null && transform.parent != null)
        {
            CamFix = transform.parent.GetComponent<CameraFixed>();
        }
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Copter"))
        {
            CopterDetected();
        }
        else if (other.CompareTag("SOS") && other.GetComponent<CopterAI>() != null)
        {
            CopterDetected();
        }
    }

    void CopterDetected()
    {
        // The method name is taken from a delegate, so Invoke still finds DoShake if it is
        // renamed.
        Invoke(ReflectionHelper.GetFunctionName(new System.Action(DoShake)), 0.8f);
        if (GetComponent<AudioSource>() != null)
            GetComponent<AudioSource>().Play();
    }

    void DoShake()
    {
        CamFix.Shake(ShakeIntensity);
    }
}
