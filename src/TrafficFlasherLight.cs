/*
 * Drives a traffic car's lights through the _TintColor alpha. It runs hazard flashers while the
 * TrafficAI is crashed, timed turn signals through FlashLeft and FlashRight, and brake lights that
 * brighten when braking and settle to a day or night resting level. Hazard and brake updates run
 * only while the car is visible: MessageOnVisible starts a repeating UpdateState every 0.2 seconds
 * and cancels it when the car leaves view. Fades are per-frame coroutines chained by the flash
 * loops, so StopAllCoroutines ends all blinking at once.
 */
using System.Collections;
using UnityEngine;

public class TrafficFlasherLight : MonoBehaviour
{
	public Renderer leftFlasherLight1;

	public Renderer leftFlasherLight2;

	public Renderer rightFlasherLight1;

	public Renderer rightFlasherLight2;

	public Renderer BrakeLightLeft;

	public Renderer BrakeLightRight;

	public float FadeInTime = 0.3f;

	public float FadeOutTime = 0.3f;

	public float OffTime = 0.25f;

	public float OnTime = 0.25f;

	[HideInInspector]
	public float MinAlpha;

	private const float maxAlpha = 1f;

	private TrafficAI trafficMove;

	private bool isFlashing;

	private const float UPDATE_RATE = 0.2f;

	private void OnDestroy()
	{
		// Handlers are detached only if a clock still exists at teardown.
		ClockController instance = ClockController.Instance;
		if (instance != null)
		{
			instance.OnDay -= OnDay;
			instance.OnNight -= OnNight;
		}
	}

	private void Start()
	{
		trafficMove = base.GetComponent<TrafficAI>();
		SetActiveFlasherRenderers(false);
		GetComponent<MessageOnVisible>().OnVisibleChange += VisibleChange;
		ClockController instance = ClockController.Instance;
		if (instance != null)
		{
			if (instance.IsDay)
			{
				OnDay();
			}
			else
			{
				OnNight();
			}
			// Brake lights start at the resting level that OnDay or OnNight has just chosen.
			SetBrakesToMinAlpha();
		}
	}

	public void FlashLeft(float duration)
	{
		StartCoroutine(FlashingLeft(duration));
	}

	public void FlashRight(float duration)
	{
		StartCoroutine(FlashingRight(duration));
	}

	public void StopLeftRightFlashing()
	{
		// This also stops the crash hazard loop and any running fades, not just the turn signals.
		StopAllCoroutines();
		leftFlasherLight1.enabled = false;
		leftFlasherLight2.enabled = false;
		rightFlasherLight1.enabled = false;
		rightFlasherLight2.enabled = false;
	}

	private void VisibleChange(bool state)
	{
		if (state)
		{
			// A random first delay of up to 0.15 seconds spreads the ticks of many cars across
			// different frames.
			InvokeRepeating("UpdateState", Random.Range(0f, 0.15f), UPDATE_RATE);
			return;
		}
		CancelInvoke("UpdateState");
		StopAllCoroutines();
		isFlashing = false;
		// Hidden cars drop every flasher to alpha 0, using leftFlasherLight1's color as the base.
		Color color = leftFlasherLight1.material.GetColor("_TintColor");
		color.a = 0f;
		leftFlasherLight1.material.SetColor("_TintColor", color);
		leftFlasherLight2.material.SetColor("_TintColor", color);
		rightFlasherLight1.material.SetColor("_TintColor", color);
		rightFlasherLight2.material.SetColor("_TintColor", color);
	}

	private void UpdateState()
	{
		if (!isFlashing && trafficMove.IsCrashed)
		{
			isFlashing = true;
			SetActiveFlasherRenderers(true);
			// The coroutine is started by name so the StopCoroutine call below can stop it by the
			// same name.
			StartCoroutine("Flashing");
		}
		else if (isFlashing && !trafficMove.IsCrashed)
		{
			isFlashing = false;
			StopCoroutine("Flashing");
			StartCoroutine(FadeLeft(false));
			StartCoroutine(FadeRight(false));
			SetActiveFlasherRenderers(false);
		}
		if (Time.timeScale > 0f)
		{
			if (trafficMove.isBraking)
			{
				Color color = BrakeLightLeft.material.GetColor("_TintColor");
				// Each 0.2-second tick moves alpha a fixed share toward full. With FadeInTime 0.3
				// that share is about 0.67, so from 0 the alpha goes to 0.67 and then 0.89. Ticks
				// do nothing while timeScale is 0.
				color.a = Mathf.Lerp(color.a, 1f, UPDATE_RATE * (1f / FadeInTime));
				BrakeLightLeft.material.SetColor("_TintColor", color);
				BrakeLightRight.material.SetColor("_TintColor", color);
			}
			else
			{
				Color color2 = BrakeLightLeft.material.GetColor("_TintColor");
				color2.a = Mathf.Lerp(color2.a, MinAlpha, UPDATE_RATE * (1f / FadeOutTime));
				BrakeLightLeft.material.SetColor("_TintColor", color2);
				BrakeLightRight.material.SetColor("_TintColor", color2);
			}
		}
	}

	private void SetActiveFlasherRenderers(bool value)
	{
		leftFlasherLight1.enabled = value;
		leftFlasherLight2.enabled = value;
		rightFlasherLight1.enabled = value;
		rightFlasherLight2.enabled = value;
	}

	private IEnumerator Flashing()
	{
		while (true)
		{
			// The right side fades alongside the left, but the loop waits only on the left fade
			// before holding for OnTime or OffTime.
			StartCoroutine(FadeRight(true));
			yield return StartCoroutine(FadeLeft(true));
			yield return new WaitForSeconds(OnTime);
			StartCoroutine(FadeRight(false));
			yield return StartCoroutine(FadeLeft(false));
			yield return new WaitForSeconds(OffTime);
		}
	}

	private IEnumerator FlashingRight(float duration)
	{
		rightFlasherLight1.enabled = true;
		rightFlasherLight2.enabled = true;
		while (duration > 0f)
		{
			float t = Time.time;
			yield return StartCoroutine(FadeRight(true));
			yield return StartCoroutine(FadeRight(false));
			t = Time.time - t;
			// duration shrinks by each full on-off cycle, so the last cycle can run past it.
			duration -= t;
		}
		rightFlasherLight1.enabled = false;
		rightFlasherLight2.enabled = false;
	}

	private IEnumerator FlashingLeft(float duration)
	{
		leftFlasherLight1.enabled = true;
		leftFlasherLight2.enabled = true;
		while (duration > 0f)
		{
			float t = Time.time;
			yield return StartCoroutine(FadeLeft(true));
			yield return StartCoroutine(FadeLeft(false));
			t = Time.time - t;
			duration -= t;
		}
		leftFlasherLight1.enabled = false;
		leftFlasherLight2.enabled = false;
	}

	private IEnumerator FadeLeft(bool IsFadeIn)
	{
		float w = 0f;
		while (true)
		{
			// w grows by fixedDeltaTime once per rendered frame, not by real elapsed time. With a
			// 0.02 step and FadeInTime 0.3 it needs 16 frames to pass 1. Lerp clamps w, so the
			// final alpha is exactly 0 or 1.
			w += Time.fixedDeltaTime * (1f / FadeInTime);
			Color col = leftFlasherLight1.material.GetColor("_TintColor");
			if (IsFadeIn)
			{
				col.a = Mathf.Lerp(0f, 1f, w);
			}
			else
			{
				col.a = Mathf.Lerp(1f, 0f, w);
			}
			leftFlasherLight1.material.SetColor("_TintColor", col);
			leftFlasherLight2.material.SetColor("_TintColor", col);
			yield return null;
			// The exit check comes after the yield, so the final alpha stays on screen for one
			// frame before the coroutine ends.
			if (w > 1f)
			{
				break;
			}
		}
	}

	private IEnumerator FadeRight(bool IsFadeIn)
	{
		float w = 0f;
		while (true)
		{
			w += Time.fixedDeltaTime * (1f / FadeInTime);
			Color col = leftFlasherLight1.material.GetColor("_TintColor");
			if (IsFadeIn)
			{
				col.a = Mathf.Lerp(0f, 1f, w);
			}
			else
			{
				col.a = Mathf.Lerp(1f, 0f, w);
			}
			rightFlasherLight1.material.SetColor("_TintColor", col);
			rightFlasherLight2.material.SetColor("_TintColor", col);
			yield return null;
			if (w > 1f)
			{
				break;
			}
		}
	}

	private void OnDay()
	{
		MinAlpha = 0f;
	}

	private void OnNight()
	{
		// At night, brake lights keep a 0.4 glow when not braking; by day they fade to 0.
		MinAlpha = 0.4f;
	}

	private void SetBrakesToMinAlpha()
	{
		Color color = BrakeLightLeft.material.GetColor("_TintColor");
		color.a = MinAlpha;
		BrakeLightLeft.material.SetColor("_TintColor", color);
		BrakeLightRight.material.SetColor("_TintColor", color);
	}
}
