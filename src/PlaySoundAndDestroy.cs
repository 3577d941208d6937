/*
 * One-shot sound object that persists across scene loads. PlaySound adds a source at the saved
 * sound level, and Update destroys the object once that source stops.
 */
using UnityEngine;

public class PlaySoundAndDestroy : MonoBehaviour 
{
    public void PlaySound (AudioClip clip) {
        var audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.volume = GameSettings.Instance.data.SoundLevel;
        audioSource.Play();
    }

    void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	// Update is called once per frame
	void Update () {
		if (!GetComponent<AudioSource>().isPlaying)
			Destroy(gameObject);
	}
}
