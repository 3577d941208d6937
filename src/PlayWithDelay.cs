/*
 * Plays the attached sound after DelayTime, starting StartTime seconds into the clip, and keeps
 * the object across scene loads until it is destroyed.
 */
using UnityEngine;

public class PlayWithDelay : MonoBehaviour {
    public float DelayTime;
    public float StartTime;

	void Start () {
        Invoke("Play",DelayTime);
        DontDestroyOnLoad(gameObject);
	}

    void Play()
    {
        var source = GetComponent<AudioSource>();
        source.time = StartTime;
        source.Play();

        // The lifetime counts the whole clip, not only the part after StartTime.
        Destroy(gameObject, source.clip.length+0.1f);
    }
}
