/*
 * Computes smoothed engine RPM and load values each frame from CarMove's gear, steering, speed and
 * throttle, but only once a level named "TestLevel" has loaded. It listens for level loads, and
 * Start also runs the load handler directly for the level already open. It also subscribes to the
 * GameManager pause and resume events, and OnDestroy removes every subscription.
 */
using UnityEngine;
using System.Collections;

public class EngineSound : MonoBehaviour {
	private CarMove carMove;
	public float MinSpeedSound = 0f;
	public float MaxSpeedSound = 2900f;

	public float LerpIntensity = 5f;
	public float LerpLoad = 2f;

	public float MinRpm = 1000;
	public float MaxRpm = 5000;

	public float MinLoad = -2000;
	public float MaxLoad = 2000;
	// the load when the gas happens 
	public float GasLoad = 2500;

	private float smoothedRpm;
	private float smoothedLoad;
	private float CarMaxSpeed;
	private bool loaded;
	private bool createdVolimeControllers;

	void Awake() {
		LevelChange.OnLevelWasLoaded += OnLevelLoaded;
	}

	void Start () {
		carMove = GetComponent<CarMove>();
		// Headroom of 20%: at exactly maxSpeed the speed ratio used in Update is 1/1.2, about
		// 0.83.
		CarMaxSpeed = carMove.maxSpeed * 1.2f;

		CreateVolumeControllersIfNot();
		OnLevelLoaded();

		GameManager.Instance.OnPause += Paused;
		GameManager.Instance.OnResume += Resumed;
	}

	void OnDestroy(){
		GameManager.Instance.OnPause -= Paused;
		GameManager.Instance.OnResume -= Resumed;
		LevelChange.OnLevelWasLoaded -= OnLevelLoaded;
	}
	
	void OnLevelLoaded() {
		CreateVolumeControllersIfNot();
		// Any other level clears loaded, so Update stops computing values.
		if(LevelChange.loadedLevelName == "TestLevel") {
			loaded = true;
			smoothedRpm = MinRpm;
			StartCoroutine(PlaySounds());
		} else {
			loaded = false;
		}
	}

	private void CreateVolumeControllersIfNot() {
		if(createdVolimeControllers) 
			return;
		createdVolimeControllers = true;
	}

	IEnumerator PlaySounds() {
		//wait for volume controllers to init
		yield return null;
		yield return null;
	}

	void Update (  ) {
		if(loaded) {
			//convert gear ratio to rpm ratio
			float rpmRatio = carMove.GearInfo.CurrentGearPercent * Time.timeScale;
			float rpm = Mathf.Lerp(MinRpm, MaxRpm, rpmRatio);

			if(carMove.IsChangingGear) {
				// While shifting, RPM eases toward MinRpm; otherwise it targets 95% of rpm when
				// steering beyond 0.2, or full rpm when not.
				smoothedRpm = Mathf.Lerp(smoothedRpm, MinRpm,
				                          LerpIntensity * Time.deltaTime);
			}else if(Mathf.Abs(carMove.Steer) > 0.2f) {
				smoothedRpm = Mathf.Lerp(smoothedRpm, 0.95f * rpm,
				                          LerpIntensity * Time.deltaTime);
			} else {
				smoothedRpm = Mathf.Lerp(smoothedRpm, rpm,
				                          LerpIntensity * Time.deltaTime);				
			}
			
			rpmRatio = (carMove.FakeSpeedInKm) / CarMaxSpeed;
			float speed = Mathf.Lerp(MinSpeedSound, MaxSpeedSound, rpmRatio * Time.timeScale);

			rpmRatio = ((float)carMove.GearInfo.currentGearIndex)/((float)(carMove.GearsData.Length - 1));
			// The upper bound is MaxLoad minus GasLoad, -500 by default. The lowest gear gives
			// -500 and the top gear gives -2000, and accelerating adds 2500 on top.
			float load = Mathf.Lerp(MinLoad, (MaxLoad - GasLoad), 1 - rpmRatio);

			// +GasLoad if gas pedal on
			load += GasLoad * (carMove.accelerating ? 1 : 0);

			// Multiplying by timeScale drives smoothedLoad to zero while the game is paused at
			// time scale 0.
			smoothedLoad = Mathf.Lerp(smoothedLoad, load,
			                          LerpLoad * Time.deltaTime) * Time.timeScale;
		}
	}

	void Paused() {
	}
	
	void Resumed() {
		if (!loaded)
			return;
	}
}
