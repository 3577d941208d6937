/*
 * Drives a car's one-shot and looping effect sounds from CarMove and TireMarkController state on
 * every frame, and plays collision sounds from physics contacts. Awake resolves the sibling
 * components and wraps every child AudioSource in a volume controller. Update silences everything
 * while the car should not sound, then runs the brake, nitro, skid and gear-change checks.
 * OnCollisionEnter chooses a traffic or guardrail sound behind a short cooldown.
 */
using UnityEngine;

public class CarSoundControllerNew : MonoBehaviour {
	public EzSound GardrailSound;             
	public EzSound CrashWithtrafficsSound;    
	public EzSound BrakeSound;               
	public EzSound GearChaneSound;            
	public EzSound NitroSound;                
	public EzSound SteerSound;                

	private CarMove mycar;  
	private TireMarkController tireController;
	private int lastGear;

    private const float CollisionDelay = 0.7f;
    /// <summary>
    /// Starting at negative infinity lets the first collision always pass the cooldown check.
    /// </summary>
    private float LastHitTime = float.NegativeInfinity;
    bool playingBrake = false;

    private void Awake() {
        // Must run before the EzSound fields are used: Update and OnCollisionEnter both reach into
        // their Source.
        EzSoundMonoBehaviourExtender.InitializeEzSound(this);
        mycar = GetComponent<CarMove>();
        tireController = GetComponent<TireMarkController>();
        AttachVolumeControllers();
	}

	void Update () {
		// Every source is stopped each frame while sound is disabled, and the early return skips
		// all state tracking, lastGear included.
		if(!mycar.ShouldPlaySound) {
			GardrailSound.Source.Stop();
	        CrashWithtrafficsSound.Source.Stop();
			BrakeSound.Source.Stop();
			GearChaneSound.Source.Stop();
			NitroSound.Source.Stop();
			SteerSound.Source.Stop();
			return;
		}

        // At exactly 60 km/h neither this branch nor the stop branch fires, so a brake sound
        // already playing keeps going.
        if (mycar.braking && !mycar.Crashed && !BrakeSound.Source.isPlaying && mycar.FakeSpeedInKm > 60) {
            BrakeSound.PlayARandomClip();
        }
        else if (!mycar.braking || mycar.Crashed || mycar.FakeSpeedInKm < 60) {
            BrakeSound.Source.Stop();
        }

        // Nitro runs in three phases: a one-shot start clip, a looping clip, and an end clip.
        if (mycar.nitroInUse == true && mycar.Crashed == false && NitroSound.Source.isPlaying == false) {
            NitroSound.Source.loop = false;
            NitroSound.Play(0);
        }else if(mycar.nitroInUse == true && mycar.Crashed == false && NitroSound.Source.clip != NitroSound.clips[1] && NitroSound.Source.time / NitroSound.Source.clip.length > 0.9f) {
            NitroSound.Source.loop = true;
            NitroSound.Play(1);
        }else if(mycar.nitroInUse == false && NitroSound.Source.isPlaying && NitroSound.Source.clip != NitroSound.clips[2]) {
			NitroSound.Source.loop = false;
            NitroSound.Source.Stop();
            NitroSound.Play(2);
        }

        if (tireController.Emitting) {
            if (!SteerSound.Source.isPlaying) {
				// Resets to the start so each new skid begins the clip from its opening.
				SteerSound.Source.time = 0;
				SteerSound.Source.Play();
			}
        }
        else {
            SteerSound.Source.Stop();
        }

		// lastGear is overwritten every frame, so a gear change made while the gear sound is still
		// playing produces no new sound.
		if(lastGear != mycar.GearInfo.currentGearIndex && GearChaneSound.Source.isPlaying == false) {
            GearChaneSound.Source.Play();
		}
		lastGear = mycar.GearInfo.currentGearIndex;
	}
	
	void OnCollisionEnter (Collision other){
        // Ignored hits do not move LastHitTime: with hits at 10.0 s and 10.5 s, only the first
        // makes a sound.
        if (Time.time - LastHitTime < CollisionDelay) {
            return;
        }
		// Traffic, Enemy and Scort tags count as vehicle crashes; any other contact counts as a
		// guardrail hit.
		if(other.collider.tag == "Traffic" || other.collider.CompareTag("Enemy") || other.collider.CompareTag("Scort")){
			CrashWithtrafficsSound.PlayARandomClip();
		} else {
            GardrailSound.PlayARandomClip();
        }

		LastHitTime = Time.time;
	}

	public void PlayCollisionSound() {
        CrashWithtrafficsSound.PlayARandomClip();
    }

    private void AttachVolumeControllers()
    {
        var sourceArr = GetComponentsInChildren<AudioSource>();
        for (int i = 0; i < sourceArr.Length; i++)
        {
            var controller = gameObject.AddComponent<AudioVolumeControllerManualSource>();
            controller.type = AudioSourceType.Sound;
	        controller.Init(sourceArr[i]);
			// Only the nitro source's controller is also tuned with time scale.
			if(NitroSound.Source == sourceArr[i])
				controller.TuneWithTimeScale();
        }
    }
}
