/*
 * Counts down a challenge's remaining time in unscaled seconds on an object that persists across
 * scene loads. It fires OnTimeOver HTTP_DELAY seconds early, so a start of 60 fires after about 50
 * seconds. Loading ChallengeLevel destroys the agent.
 */
using UnityEngine;
using System.Collections;
using System;

public class ChallengeTimeAgent : MonoBehaviour
{	
	public System.Action OnTimeOver = () => { };
	private static ChallengeTimeAgent instance;

	const float HTTP_DELAY = 10;

	float time;

	public static ChallengeTimeAgent Instance
	{
		get
		{
			return instance;
		}
	}

	void Start ()
	{
		DontDestroyOnLoad(this.gameObject);
		instance = this;
	}

	public static void CreateAgent()
	{
		GameObject go = new GameObject("ChallengeTimeAgent");
		instance = go.AddComponent<ChallengeTimeAgent>();
	}
	void OnLevelWasLoaded(int index)
	{
		if (Application.loadedLevelName == "ChallengeLevel")
		{
			GameObject.Destroy(gameObject);
		}
	}

	public void StartCounting(float time)
	{
		this.time = time;
		StartCoroutine(DecreaseTime());
	}

	IEnumerator DecreaseTime()
	{
		while (time - HTTP_DELAY > 0)
		{
			// Unscaled time keeps counting while the game is paused.
			time -= Time.unscaledDeltaTime;
			yield return null;
		}
		OnTimeOver();
	}
}
