/*
 * Hands this object's sound to a new standalone object at the same spot, copying the clip and its
 * settings, so the clip keeps playing there independently of this object.
 */
using UnityEngine;

public class CopySoundToNewObj : MonoBehaviour {

	// Use this for initialization
	void Start () {

        DoJob();
	}

    void DoJob()
    {
        GameObject obj = new GameObject(gameObject.name + " sound");
        obj.transform.position = transform.position;

        AutoDestruct des = obj.AddComponent<AutoDestruct>();
        // The copy lives for the clip length plus half a second, e.g. 2.5 seconds for a 2-second
        // clip, before AutoDestruct removes it.
        des.MaximumTime = GetComponent<AudioSource>().clip.length + 0.5f;
        des.CheckOutOfView = false;

        var source = obj.AddComponent<AudioSource>();
        source.minDistance = GetComponent<AudioSource>().minDistance;
        source.clip = GetComponent<AudioSource>().clip;
        source.volume = GetComponent<AudioSource>().volume;
        source.maxDistance = GetComponent<AudioSource>().maxDistance;
        source.rolloffMode = GetComponent<AudioSource>().rolloffMode;
        source.pitch = GetComponent<AudioSource>().pitch;
        source.Play();

        // Removing the original source leaves only the copy playing.
        Destroy(GetComponent<AudioSource>());
    }
}
