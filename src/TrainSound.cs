/*
 * Loops a train sound from Start under a manual volume controller. The start and stop methods fade
 * the controller's LerpValue between 0 and 1.
 */
using System.Collections;
using UnityEngine;

public class TrainSound : MonoBehaviour {
    public AudioSource source;

    private AudioVolumeControllerManualSource volumeController;

    const float FADE_TIME = 1f;

    private void Start() {
        source.loop = true;
        source.Play();

        volumeController = gameObject.AddComponent<AudioVolumeControllerManualSource>();
        volumeController.Init(source);
    }

    public void StopPlayingTrainSound() {
        // Cancels any running fade so two fades never write LerpValue at once; the new fade starts
        // from a fixed end, not the current level.
        StopAllCoroutines();
        StartCoroutine(FadeVolume(1, 0));
    }
    public void StartPlayingTrainSound() {
        StopAllCoroutines();
        StartCoroutine(FadeVolume(0, 1));
    }

    private IEnumerator FadeVolume(float fromVolume, float targetVolume) {
        var fade = 0f;
        
        while(fade < 1) {
            // With FADE_TIME 1, fade equals elapsed seconds: 0.5 s into a fade-in, LerpValue is
            // 0.5.
            volumeController.LerpValue = Mathf.Lerp(fromVolume, targetVolume, fade / FADE_TIME);
            
            fade += Time.deltaTime;
            yield return null;
        }
    }
}
