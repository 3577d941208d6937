using UnityEngine;

/// <summary>
/// Turns a gunner's upper body with its gun mount: each frame the spine bone is turned about the
/// world up axis by the mount's local yaw plus Offset. CorrectGunPos swings the gun the same way.
/// </summary>
public class ChacacterSpine : MonoBehaviour
{
    public Transform Spine;
    public Transform Refrence;
    public float Offset;

    void LateUpdate()
    {
        Spine.Rotate(Vector3.up, Refrence.localEulerAngles.y + Offset, Space.World);
    }
}
