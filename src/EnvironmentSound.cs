/*
 * On Awake, starts a random ambient clip looping with no 3D positioning and hands its source to a
 * manual volume controller.
 */
using UnityEngine;

public class EnvironmentSound : MonoBehaviour {

	public EzSound idleLoops;

	void  Awake (){
        EzSoundMonoBehaviourExtender.InitializeEzSound(this);
        
        idleLoops.PlayARandomClip();
        idleLoops.Source.loop = true;
        idleLoops.Source.spatialBlend = 0;
        
        var volumeController = gameObject.AddComponent<AudioVolumeControllerManualSource>();
        volumeController.Init(idleLoops.Source);
	}
}
