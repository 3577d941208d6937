/*
 * Turns the object each frame so its forward axis points at a target, which defaults to the main
 * camera when none is set.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
    public Transform Target;
    void FindCamera()
    {
        Camera cam = Camera.main;
        if (cam != null)
            Target = cam.transform;
    }

    void Update()
    {
        if (Target == null)
        {
            // Looks up the main camera again every frame until one exists.
            FindCamera();
            return;
        }
        Quaternion newRot = Quaternion.LookRotation(Target.position - transform.position);
        transform.rotation = newRot;
    }
}
