/*
 * Shakes the CameraFixed camera when the player's object collides, scaled by impact speed, and
 * vibrates Android devices on hard hits when vibration is enabled.
 */
using UnityEngine;

public class ShakeCameraOnCrash : MonoBehaviour
{
    private CameraFixed myCamera;

    private void OnLevelWasLoaded(int lvl)
    {
        // After each level load, only an object tagged Player keeps this component; any other
        // object removes it.
        if (CompareTag("Player"))
        {
            myCamera = Object.FindObjectOfType<CameraFixed>();
        }
        else
        {
            Object.Destroy(this);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (myCamera != null)
        {
            float magnitude = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity);
            if (magnitude>10 && Application.platform == RuntimePlatform.Android && GameSettings.Instance.data.VibrationEnabled)
            {
                AndroidHelper.Instance.Viberate();
            }
            // Impact speed maps to shake strength: 30 gives 1.5 and then a shake of 1.2. A value
            // of 2, or any negative value, is floored to 0.15, which gives 0.12.
            magnitude /= 20f;
            magnitude = Mathf.Max(magnitude, 0.15f);
            myCamera.Shake(magnitude*0.8f);
        }
    }

}
