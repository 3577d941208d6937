/*
 * Jitters the object's local x and y around the local position captured in Awake. The amplitude is
 * scale * PositionShake and fades to zero over about one second of unscaled time, then the
 * position snaps back.
 */
using System;
using System.Collections;
using UnityEngine;

public class EzShakeCamera : MonoBehaviour
{
	private void Awake()
	{
		this.originalPosition = base.transform.localPosition;
	}

	public void Shake(float scale)
	{
		this.w = 1f;
		// Overlapping coroutines share w, so each one subtracts its own frame time and they all
		// finish together, sooner.
		base.StartCoroutine(this.Shaking(scale));
	}

	private IEnumerator Shaking(float scale)
	{
		Vector3 noise;
		noise.z = 0f;
		while (this.w > 0f)
		{
			noise.x = UnityEngine.Random.Range(-1f, 1f) * this.w;
			noise.y = UnityEngine.Random.Range(-1f, 1f) * this.w;
			base.transform.localPosition = this.originalPosition + new Vector3(noise.x, noise.y, 0f) * scale * this.PositionShake;
			yield return null;
			this.w -= Time.unscaledDeltaTime;
		}
		base.transform.localPosition = this.originalPosition;
		yield break;
	}

	private float PositionShake = 2f;

	private float w;

	private Vector3 originalPosition;
}
