/*
 * Plays random music clips on a single persistent player per uniqueTag that survives scene loads.
 * A once-per-second check picks a new random clip after the current one ends. On each level
 * change, the scene-name lists decide whether the player is destroyed, paused or restarted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

[RequireComponent(typeof(AudioSource))]
public class MusicController : MonoBehaviour {
 
	public AudioClip[] Musics;
    public string uniqueTag;
    public bool playOnStart;
	public bool PlayInsteadResume;
	
	public List<string> DestroyInScenes;
	public List<string> PuaseInSenes;
	public List<string> ResumeInSenes;

	private AudioSource source;

    private MusicStatus status = MusicStatus.stop;

    private enum MusicStatus
    {
        stop,
        plaing,
        pause
    }

	void Awake(){
        // if another instance is alive -> destroy
	    foreach (MusicController musicController in FindObjectsOfType<MusicController>()) {
	        if (musicController.uniqueTag == uniqueTag && musicController.GetInstanceID() != this.GetInstanceID()) {
				Destroy(gameObject);
				return;
			}
		}
		// Persisting the root keeps the whole hierarchy, not just this child, across scene loads.
		DontDestroyOnLoad(transform.root.gameObject);

		source = GetComponent<AudioSource>();
        source.clip = Musics[Random.Range(0, Musics.Length)];
	    source.Play();
	    status = MusicStatus.plaing;
        // Starting now and repeating every second, CheckPlaying replaces a finished clip. While
        // paused, status blocks any restart.
        InvokeRepeating (ReflectionHelper.GetFunctionName(CheckPlaying), 0, 1);
		LevelChange.OnLevelChanging += CheckLevel;
		return;
	}

    private void CheckPlaying() {
        if (status == MusicStatus.plaing && !source.isPlaying) {

			source.clip = Musics[Random.Range(0, Musics.Length)];
			source.Play();
            status = MusicStatus.plaing;
		}
	}

	void CheckLevel(){
		// The three lists are checked in sequence, so a scene name can both pause and trigger the
		// resume check.
		if (DestroyInScenes.Contains(LevelChange.loadingLevelName)) {
			Destroy(transform.root.gameObject);
		}

		if (PuaseInSenes.Contains(LevelChange.loadingLevelName)){
            Pause();
		}

		// Resumes only if the source is silent. PlayInsteadResume rewinds to the start, and
		// playback begins after a one-second delay.
		if (GetComponent<AudioSource>().isPlaying == false && ResumeInSenes.Contains(LevelChange.loadingLevelName)){
			if(PlayInsteadResume)
				GetComponent<AudioSource>().time = 0;
			GetComponent<AudioSource>().PlayDelayed(1);
		    status = MusicStatus.plaing;
		}
	}

    public void Pause() {
	    GetComponent<AudioSource>().Pause();
        status = MusicStatus.pause;
    }

	void OnDestroy(){
		// Undoes both registrations made in Awake, so no callback reaches a destroyed object.
		this.CancelInvoke(ReflectionHelper.GetFunctionName(CheckPlaying));
        
		LevelChange.OnLevelChanging -= CheckLevel;
	}
}
