/*
 * Checks frame rate for a while after a start-up delay and turns reflections off in the saved
 * settings when it is poor. It runs only if reflections are on. Each interval averages timeScale /
 * deltaTime over its frames and blends that into avg_fps. When observationTime runs out it
 * disables itself and calls Decide.
 */
using UnityEngine;

public class RemoveReflectionAgent : MonoBehaviour
{
	public float updateInterval = 0.5f;

	public float FpsThreshold = 20f;

	public float delay = 1f;

	public float observationTime = 3f;

	private float accum;

	private int frames;

	private float timeleft;

	private float avg_fps;

	private bool hasValue;

	private void Start()
	{
		if (!GameSettings.Instance.data.ReflectionsEnabled)
		{
			base.enabled = false;
			return;
		}
		timeleft = updateInterval;
	}

	private void Update()
	{
		// Paused frames and level loads do not count toward any timer.
		if (Time.deltaTime == 0f || LevelChange.isLoadingLevel)
		{
			return;
		}
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		timeleft -= Time.deltaTime;
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (timeleft <= 0f)
		{
			float num = accum / (float)frames;
			if (hasValue)
			{
				// Halving with the previous value weights recent intervals more. For example,
				// samples of 30 then 10 give 30, then (30 + 10) / 2 = 20.
				avg_fps = (avg_fps + num) / 2f;
			}
			else
			{
				avg_fps = num;
				hasValue = true;
			}
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
		if (observationTime > 0f)
		{
			observationTime -= Time.deltaTime;
			return;
		}
		base.enabled = false;
		Decide();
	}

	public void Decide()
	{
		// If observation ends before the first interval completes, avg_fps is still 0, so
		// reflections are turned off.
		if (avg_fps < FpsThreshold)
		{
			Debug.Log("Poor Performance");
			GameSettings.Instance.data.ReflectionsEnabled = false;
			GameSettings.Instance.WriteToFile();
		}
		else
		{
			Debug.Log("Good Performance");
		}
	}
}
