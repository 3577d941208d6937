/*
 * Spins the wheels to match how far this object moved along world z each frame. The distance per
 * turn is the first wheel's renderer height times pi, or 0.5 when there are no wheels.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelsRotator : MonoBehaviour
{
	public List<Transform> wheels;

	private float dps;

	private float environment;

	private float lastZ;

    // Cached transform for perfomance
    private Transform myTransform;

    public void Start()
    {
        myTransform = transform;
        if (wheels != null && wheels.Count > 0 && wheels[0] != null)
        {
            environment = wheels[0].GetComponentInChildren<Renderer>().bounds.size.y * Mathf.PI;
        }
        else
        {
            environment = 0.5f;
        }
        lastZ = myTransform.position.z;
    }

    private void Update()
	{
		// 60 times 6 is 360, so this is degrees for this frame: moving 0.5 with a per-turn
		// distance of 2 is a quarter turn, or 90 degrees.
		dps = (myTransform.position.z - lastZ) / environment * 60f * 6f;
		lastZ = myTransform.position.z;
		for (int i = 0; i < wheels.Count; i++)
		{
			MathHelper.RotateInOtherSpace(wheels[i], dps, 0f, 0f, wheels[i].parent);
		}
	}
}
