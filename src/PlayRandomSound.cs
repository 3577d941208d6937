/*
 * On Awake, plays a random clip from clips on this object's AudioSource.
 */
using UnityEngine;

public class PlayRandomSound : MonoBehaviour {
	public AudioClip[] clips;
	// Use this for initialization
	void Awake () {
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clips[Random.Range(0, clips.Length)];
		source.Play();
	}
}
