/*
 * Every two seconds of unscaled time, forever, asks the match maker, when one exists, to check
 * whether the game can start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStarterHelper : MonoBehaviour
{
    void Start()
    {
	    StartCoroutine(countingDown());
    }

    IEnumerator countingDown()
    {
	    while (true)
	    {
		    float t = 2;
		    while (t > 0)
		    {
			    t -= Time.unscaledDeltaTime;
			    yield return null;
		    }

		    if (ShadowRacerMatchMaker.Instance != null)
			    ShadowRacerMatchMaker.Instance.CheckToStartGame();
	    }
    }
}
