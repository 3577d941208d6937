using UnityEngine;

/// <summary>
/// Swings the gun around the spine by the spine's yaw plus both offsets, so it follows the turning
/// spine.
/// </summary>
public class CorrectGunPos : MonoBehaviour
{
    public ChacacterSpine SpineRef;
    public float Offset = 180f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // LateUpdate is called once per frame
    void LateUpdate()
    {
        float RefRot = SpineRef.Refrence.localEulerAngles.y + SpineRef.Offset + Offset;
        Vector3 SpineToGun = transform.position - SpineRef.Spine.transform.position;
        transform.position -= SpineToGun;
        SpineToGun = Quaternion.Euler(0, RefRot, 0) * SpineToGun;
        transform.position += SpineToGun;
        transform.Rotate(Vector3.up, RefRot, Space.World);
    }
}
