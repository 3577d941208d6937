/*
 * Leans the object around z from its sideways speed. Each physics step the x velocity is zeroed
 * below 0.5, divided by 8, clamped and scaled to ±Range; for example, 4 per second gives 22.5
 * degrees. CurSteer eases toward that lean at Speed.
 */
using UnityEngine;

public class BikeTurn : MonoBehaviour
{
    private CarMove carMove;
    public float Range = 45f;
    public float Speed = 20f;
    private float CurSteer;
    private float LastX;

    private void Start()
    {
        carMove = GetComponent<CarMove>();
        LastX = transform.position.x;
    }

    private void FixedUpdate()
    {
        if (!carMove.enabled)
            return;

        float DevVel = (transform.position.x - LastX) / Time.fixedDeltaTime;

        LastX = transform.position.x;

        if (float.IsNaN(DevVel))
            return;

        if (Mathf.Abs(DevVel) < 0.5f)
            DevVel = 0;

        DevVel /= 8f;

        DevVel = Mathf.Clamp(DevVel, -1, 1) * Range;

        // A reversed lean direction drops CurSteer to zero before easing.
        if (DevVel * CurSteer < 0)
            CurSteer = 0;

        CurSteer = Mathf.MoveTowards(CurSteer, DevVel, Speed * Time.deltaTime);

        transform.eulerAngles = new Vector3(0, 0, -CurSteer);
    }
}
