/*
 * Pooled object that plays a random clip from clips each time it is spawned.
 */
using UnityEngine;

public class ShootSound : MonoBehaviour,IPool {
	public AudioClip[] clips;
	public AudioSource source;

    [ContextMenu("OnSpawn")]
    public void OnSpawn () {
		source.clip = clips[Random.Range(0, clips.Length)];
		source.Play();
	}
}
