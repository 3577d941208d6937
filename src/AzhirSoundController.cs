/*
 * Plays the attached AudioSource after a short random delay, but only in the scene named TestLevel
 * outside hostage levels. In every other scene it stops the sound and any running coroutines.
 */
using UnityEngine;
using System.Collections;

public class AzhirSoundController : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Start runs the same check for the first scene, because the level-loaded callback covers
        // only later loads; the index argument is not used.
        OnLevelWasLoaded(-1);
	}

    void OnLevelWasLoaded(int index)
    {
		if(Application.loadedLevelName == "TestLevel" && !GameManager.Instance.careerState.HostageLevel)
        {
            GetComponent<AudioSource>().PlayDelayed(Random.Range(0f, 0.5f));
        }else
        {
            GetComponent<AudioSource>().Stop();
            StopAllCoroutines();
        }
        
    }
	

    IEnumerator EnableDisableSound()
    {
        var source = GetComponent<AudioSource>();
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(3, 10));
            if (source.isPlaying)
            {
                source.Pause();
            }else
            {
                source.Play();
            }
        }
    }
    

}
