using UnityEngine;

public class ChopperScr : MonoBehaviour {
    public Vector3 RotationAxis;
    public float Speed = 45f;

    // Update is called once per frame
    void Update()
    {
        // Spins the rotor at Speed degrees per second around its own axis.
        transform.Rotate(RotationAxis, Speed * Time.deltaTime, Space.Self);
    }
}
