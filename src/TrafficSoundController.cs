/*
 * Plays crash sounds on a traffic car when something whose root is tagged Player hits it. In
 * Career mode the sound plays only when RandomHelper.Probability(0.3f) passes; in every other mode
 * it always plays. PlayOvertakeSound reuses the crash clips.
 */
using UnityEngine;

public class TrafficSoundController : MonoBehaviour {
	public EzSound CrashSound;
    
    void Awake() {
		EzSoundMonoBehaviourExtender.InitializeEzSound(this);
        AttachVolumeControllers();
	}

	void OnCollisionEnter(Collision other){
        // Checking the root tag counts hits on any child collider of the player car.
        if (other.gameObject.transform.root.CompareTag("Player"))
            if (GameManager.Instance.gameMode == GameMode.Career)
            {
                if (RandomHelper.Probability(0.3f))
                {
                    CrashSound.PlayARandomClip();
                }
            }
            else 
            {
                CrashSound.PlayARandomClip();  
            }
	}

    public void PlayOvertakeSound(){
        CrashSound.PlayARandomClip();
    }
    
    private void AttachVolumeControllers()
    {
        // Adds one Sound-type volume controller per child AudioSource.
        var sourceArr = GetComponentsInChildren<AudioSource>();
        for (int i = 0; i < sourceArr.Length; i++)
        {
            var controller = gameObject.AddComponent<AudioVolumeControllerManualSource>();
            controller.type = AudioSourceType.Sound;
	        controller.Init(sourceArr[i]);
        }
    }
}
