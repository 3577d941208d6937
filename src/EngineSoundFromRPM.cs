/*
 * Crossfades a bank of engine AudioSources ordered by RPM. Each frame, the clamped RPM picks a
 * middle source plus up to countForPlay neighbours on each side as the active set. Inactive
 * sources are faded out. FadeIn and FadeOut coroutines share CurrentSounds and FadingOut with
 * Update and abort as soon as a source's membership changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EngineSoundFromRPM : MonoBehaviour {

    public float RPM = 0;
    public float PitchMultiplyer = 2;
    public float ValumeOverRPM = 1;
    public AudioSource[] sounds;
    public int countForPlay;
    public AnimationCurve fallCurve;
    private int midSound;

    /// <summary>
    /// Rebuilt every frame; the coroutines read it to decide whether to continue.
    /// </summary>
    private List<int> CurrentSounds = new List<int>();
    /// <summary>
    /// Prevents Update from starting a second FadeOut for a source already fading.
    /// </summary>
    private List<int> FadingOut = new List<int>();

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
        RPM = Mathf.Clamp(RPM, 0, 1);
        CurrentSounds.Clear();
        // Example: 5 sources and RPM 0.6 give RoundToInt(4 × 0.6) = RoundToInt(2.4) = 2.
        midSound = Mathf.RoundToInt((sounds.Length - 1) * RPM);
        
        CurrentSounds.Add(midSound);
        if (!sounds[midSound].isPlaying) {
            sounds[midSound].Play();
            StartCoroutine(FadeIn(midSound, 0.2f, 1f));
        }

        sounds[midSound].pitch = Mathf.Lerp(1, PitchMultiplyer, RPM);
        // The middle source's volume is set directly every frame from RPM.
        sounds[midSound].volume = Mathf.Lerp(1, ValumeOverRPM, RPM);

        // With midSound 2 and countForPlay 1, indices 3 and 1 join the set, and 0 and 4 fade out.
        for(int i = 1; i <= countForPlay; i++) {
            if(midSound + i < sounds.Length) {
                CurrentSounds.Add(midSound + i);
                if (!sounds[midSound + i].isPlaying) {
                    sounds[midSound + i].Play();
                    // Neighbours start quieter: the maximum volume is fallCurve evaluated at 1/i,
                    // so the nearest neighbour reads the curve at 1 and farther ones at 0.5, 0.33
                    // and so on.
                    StartCoroutine(FadeIn(midSound + i, 0.2f, fallCurve.Evaluate(1f / i) * Mathf.Lerp(1, ValumeOverRPM, RPM)));
                }
                    
                sounds[midSound + i].pitch = Mathf.Lerp(1, PitchMultiplyer, RPM);
            }

            // Edges of the array simply contribute fewer neighbours on that side.
            if(midSound - i > -1) {

                CurrentSounds.Add(midSound - i);
                if (!sounds[midSound - i].isPlaying) {
                    sounds[midSound - i].Play();
                    StartCoroutine(FadeIn(midSound - i, 0.2f, fallCurve.Evaluate(1f / i) * Mathf.Lerp(1, ValumeOverRPM, RPM)));
                }
                    

                sounds[midSound - i].pitch = Mathf.Lerp(1, PitchMultiplyer, RPM);
            }
        }

        for(int i = 0; i < sounds.Length; i++) {
            if (!CurrentSounds.Contains(i) && !FadingOut.Contains(i))
            {
                StartCoroutine(FadeOut(i, 0.2f));
                FadingOut.Add(i);
            }
        }
	}

    /// <summary>
    /// Runs for about `time` seconds (0.2 s here) because t advances by deltaTime/time each frame.
    /// </summary>
    IEnumerator FadeOut(int soundIndex, float time) {
        float t = 0;
         
        while (t < 1) {
            // If the source becomes active again, the fade-out stops at its current volume and
            // frees the index for a later fade.
            if (CurrentSounds.Contains(soundIndex)) {
                FadingOut.Remove(soundIndex);
                yield break;
            }

            // Lerping from the current volume with a growing t makes the drop accelerate toward
            // zero.
            sounds[soundIndex].volume = Mathf.Lerp(sounds[soundIndex].volume, 0, t);
            t += Time.deltaTime * (1 / time);
            yield return null;
        }

        sounds[soundIndex].Stop();
        FadingOut.Remove(soundIndex);
    }

    IEnumerator FadeIn(int soundIndex, float time, float maxVolume) {
        float t = 0;

        while (t < 1) {
            // A source that leaves the active set stops fading in so that FadeOut can take over.
            if (!CurrentSounds.Contains(soundIndex))
                yield break;
            
            sounds[soundIndex].volume = Mathf.Lerp(sounds[soundIndex].volume, maxVolume, t);
            t += Time.deltaTime * (1 / time);
            yield return null;
        }

        sounds[soundIndex].volume = maxVolume;
    }
}
