/*
 * Wanders the camera forever between random points in a ±`xBounds` by ±`zBounds` rectangle around
 * its starting position. Each leg passes start, a sideways-shifted midpoint and the destination to
 * `MathHelper.BezierCurveLerp`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MainMenuCamera : MonoBehaviour {
	public float xBounds = 1;
	public float zBounds = 1;
	public float SpeedMeterPerSec = 1;
	private Vector3 startPosition, destanationPosition , originPosition;
	Transform myTransform;
	void Awake()
	{
		myTransform = transform;
		originPosition = myTransform.position;
		StartCoroutine(Move());
	}
	IEnumerator Move()
	{
		while (true) {
			startPosition = myTransform.position;
			destanationPosition = new Vector3 (Random.Range (-xBounds, xBounds), 0, Random.Range (-zBounds, zBounds)) + originPosition;
			float Distance = Vector3.Distance (startPosition, destanationPosition);
			// A horizontal perpendicular to the leg. The midpoint is pushed along it by half the
			// leg length.
			Vector3 co = Vector3.Cross (destanationPosition - startPosition, Vector3.up).normalized;
			Vector3 midPoint = (startPosition + destanationPosition) * 0.5f;
			float w = 0;
			while (w < 1) {
				myTransform.position = MathHelper.BezierCurveLerp (startPosition, midPoint + co * Distance * 0.5f, destanationPosition, w);
				// Normalizing by `Distance` keeps the speed per chord metre near
				// `SpeedMeterPerSec`. A zero distance makes the step infinite, so that leg ends
				// after one frame.
				w += SpeedMeterPerSec / Distance * Time.deltaTime;
				yield return null;
			}
		}
	}
}
