/*
 * Drives the race camera for the player's car. On wake it finds the car tagged "Player", records
 * the starting height, loads the saved camera type and switches instantly to the matching
 * CameraController. Each LateUpdate then hands position, optional rotation and field of view to
 * the active controller, except while a zoom or transition coroutine owns the transform. The
 * coroutines share that transform with LateUpdate through the zooming, IsInTransition and OnShake
 * flags and the w countdown. A motion-blur component is used only at Fantastic quality, and that
 * choice is re-checked whenever GameSettings reports a quality change.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraFixed : MonoBehaviour, IEzSaver
{
	private void Awake()
	{
		// ZoomingOut calls Awake when myTransform is still null, so this guard makes any later
		// call do nothing once setup has run.
		if (this.myTransform != null)
		{
			return;
		}
		this.myTransform = base.transform;
		this.cam = base.GetComponent<Camera>();
		// The order matters. userCar is needed by the transition's FOV step and by
		// SetupRadialBlurEffect, and LoadData must fill data before InitCameraController reads
		// data.type.
		this.FindUserCar();
		this.BaseY = this.myTransform.position.y;
		this.LoadData();
		this.InitCameraController(true);
		// An instant transition finishes inside StartCoroutine without yielding, so this already
		// reads the new controller's default rotation.
		this.originalRotation = this.myTransform.localEulerAngles;
		this.SetupRadialBlurEffect();
	}

	public void OnDestroy()
	{
		GameSettings.Instance.OnQualitySettingsChanged -= new OnQualitySettingsChangedDelegate(this.SetupRadialBlurEffect);
	}

	public void Start()
	{
		// Pairs with the removal in OnDestroy so the settings singleton stops calling this camera
		// once it is destroyed.
		GameSettings.Instance.OnQualitySettingsChanged += new OnQualitySettingsChangedDelegate(this.SetupRadialBlurEffect);
	}

	private void LateUpdate()
	{
		// While a zoom or transition coroutine is positioning the camera, the controller must not
		// overwrite it.
		if (this.target && !this.zooming && !this.IsInTransition)
		{
			this.controller.UpdateCamPos(this.myTransform, this.target);
			if (this.controller.ImplementsCameraRealTimeRotation())
			{
				this.controller.UpdateCamRot(this.myTransform, this.target);
				// Keeps the shake centred on the live rotation, not on the rotation from before
				// the controller turned the camera.
				this.originalRotation = this.myTransform.eulerAngles;
			}
		}
		if (this.userCar != null)
		{
			if (!this.IsInTransition)
			{
				// During a transition the coroutine blends the FOV of both controllers itself.
				this.controller.UpdateFOV(this.cam, this.userCar);
			}
			this.UpdateEffect();
		}
	}

	public void Shake(float scale)
	{
		if (this.IsInTransition)
		{
			return;
		}
		// Each call narrows BaseFOV, floored at 40. For example, from 48 a scale of 1 gives 40 and
		// a scale of 0.5 gives 44.
		this.BaseFOV -= 8f * scale;
		this.BaseFOV = Mathf.Max(this.BaseFOV, 40f);
		// If a shake is already running, resetting w to 1 only extends it. The running coroutine
		// keeps the scale it started with.
		if (!this.OnShake)
		{
			this.w = 1f;
			base.StartCoroutine(this.Shaking(scale * this.controller.GetShakeIntensity()));
			return;
		}
		this.w = 1f;
	}

	public Vector3 GetOvertakeWorldOffset()
	{
		return this.controller.GetOvertakeWorldOffset();
	}

	public void ZoomOut(Vector3 RelativeTotarget, float Speed)
	{
		// Stops LateUpdate from positioning the camera until ZoomingOut clears the flag.
		this.zooming = true;
		base.StartCoroutine(this.ZoomingOut(RelativeTotarget, Speed));
	}

	public void UnzoomForMoment()
	{
		// Snaps to the rest pose: x at 0, the height captured in Awake, and Offset along z from
		// the target. target must be set.
		this.myTransform.position = new Vector3(0f, this.BaseY, this.target.position.z + this.Offset);
		this.myTransform.localEulerAngles = this.originalRotation;
	}

	public void ToggleCamera()
	{
		// Refused in Career mode and mid-transition, so a second transition coroutine cannot start
		// on top of a running one.
		if (this.IsInTransition || GameManager.Instance.gameMode == GameMode.Career)
		{
			return;
		}
		// Cycles through the enum in order. With three values this goes FixedCam, Third, Front,
		// then back to FixedCam.
		this.data.type = (CameraFixed.CameraType)(((int)this.data.type + 1) % Enum.GetValues(typeof(CameraFixed.CameraType)).Length);
		this.InitCameraController(false);
		this.OnCameraChanged();
		this.SaveData();
	}

	private IEnumerator ZoomingOut(Vector3 RelativeTotarget, float Speed)
	{
		// Covers a ZoomOut issued before Awake has run.
		if (this.myTransform == null)
		{
			this.Awake();
		}
		Quaternion BaseRot = this.myTransform.rotation;
		this.myTransform.position = this.target.position + RelativeTotarget;
		Quaternion LookRot = Quaternion.LookRotation(this.target.position - this.myTransform.position);
		float lerp = 1f;
		// lerp falls from 1 to 0 at Speed per second, so Speed 0.5 takes about two seconds. Speed
		// must be positive or the loop never ends and zooming stays true.
		while (lerp > 0f)
		{
			this.myTransform.rotation = Quaternion.Slerp(BaseRot, LookRot, lerp);
			this.myTransform.position = Vector3.Lerp(new Vector3(this.target.position.x * 0.25f, this.BaseY, this.target.position.z + this.Offset), this.target.position + RelativeTotarget, lerp);
			lerp -= Speed * Time.deltaTime;
			yield return null;
		}
		// The end point uses the same quarter-x, BaseY and Offset rule as FixedCameraController.
		this.myTransform.position = new Vector3(this.target.position.x * 0.25f, this.BaseY, this.target.position.z + this.Offset);
		this.myTransform.rotation = BaseRot;
		this.zooming = false;
		yield break;
	}

	private IEnumerator Shaking(float scale)
	{
		this.OnShake = true;
		Vector3 noise;
		noise.z = 0f;
		// w drops by unscaled time, so a shake lasts about one real second even with a time scale
		// of 0.
		while (this.w > 0f)
		{
			noise.x = UnityEngine.Random.Range(-1f, 1f) * this.w;
			noise.y = UnityEngine.Random.Range(-1f, 1f) * this.w;
			this.myTransform.localEulerAngles = this.originalRotation + noise * scale;
			// The position jitter is scale * PositionShake * w on x and z, added to wherever the
			// camera is this frame.
			base.transform.position += new Vector3(noise.x, 0f, noise.y) * scale * this.PositionShake;
			yield return null;
			this.w -= Time.unscaledDeltaTime;
		}
		this.myTransform.localEulerAngles = this.originalRotation;
		this.OnShake = false;
		yield break;
	}

	private IEnumerator TransitionToNewCamera(CameraController newController, bool Instant = false)
	{
		// Blocks LateUpdate positioning, Shake and ToggleCamera until the switch completes.
		this.IsInTransition = true;
		float t = 0f;
		if (Instant)
		{
			// Skipping the loop also matters on the first call from Awake. controller is still
			// unassigned there, and only the loop reads it.
			t = 2f;
		}
		while (t < 1f)
		{
			// Both controllers write straight into the transform and camera, so each result is
			// read back right after its call and the two are blended by t. t grows 2 per second,
			// so the blend takes about half a second.
			this.controller.UpdateCamPos(this.myTransform, this.target);
			Vector3 PosA = this.myTransform.position;
			newController.UpdateCamPos(this.myTransform, this.target);
			Vector3 PosB = this.myTransform.position;
			this.myTransform.position = Vector3.Lerp(PosA, PosB, t);
			this.myTransform.rotation = Quaternion.Slerp(this.controller.GetDefaultRot(), newController.GetDefaultRot(), t);
			this.controller.UpdateFOV(this.cam, this.userCar);
			float FOVA = this.cam.fieldOfView;
			newController.UpdateFOV(this.cam, this.userCar);
			float FOVB = this.cam.fieldOfView;
			this.cam.fieldOfView = Mathf.Lerp(FOVA, FOVB, t);
			// Counter-pitches the motion particles by the camera's pitch.
			this.MotionParticle.localEulerAngles = -Vector3.right * this.myTransform.localEulerAngles.x;
			this.MotionParticle.localPosition = Vector3.Lerp(this.controller.GetMotionEffectLocalPos(), newController.GetMotionEffectLocalPos(), t);
			t += Time.deltaTime * 2f;
			yield return null;
		}
		// Shakes and ZoomingOut will centre on the new default rotation.
		this.originalRotation = newController.GetDefaultRot().eulerAngles;
		this.controller = newController;
		this.myTransform.localEulerAngles = newController.GetDefaultRot().eulerAngles;
		this.MotionParticle.localEulerAngles = -Vector3.right * this.myTransform.localEulerAngles.x;
		this.MotionParticle.localPosition = newController.GetMotionEffectLocalPos();
		this.IsInTransition = false;
		yield break;
	}

	private void LoadData()
	{
		// Career always starts from a new Data, whose type defaults to FixedCam, the first enum
		// value. ToggleCamera also refuses in Career, so the saved setting is neither read nor
		// written there.
		if (GameManager.Instance.gameMode == GameMode.Career)
		{
			this.data = new CameraFixed.Data();
			return;
		}
		this.data = this.ReadFromFile<CameraFixed.Data>("CameraSetting");
	}

	private void SaveData()
	{
		this.WriteToFile<CameraFixed.Data>(this.data, "CameraSetting", false);
	}

	private void InitCameraController(bool instant = false)
	{
		switch (this.data.type)
		{
		case CameraFixed.CameraType.Front:
		{
			FrontCameraController frontCameraController = new FrontCameraController(this.myTransform, this.target);
			// If the target has a child named "CameraHelper", its world offset from the target
			// replaces the controller's default Offset.
			Transform transform = this.target.Find("CameraHelper");
			if (transform != null)
			{
				frontCameraController.Offset = transform.position - this.target.position;
			}
			base.StartCoroutine(this.TransitionToNewCamera(frontCameraController, instant));
			return;
		}
		case CameraFixed.CameraType.Third:
		{
			ThirdCameraController newController = new ThirdCameraController(this.myTransform);
			base.StartCoroutine(this.TransitionToNewCamera(newController, instant));
			return;
		}
		case CameraFixed.CameraType.FixedCam:
		{
			FixedCameraController newController2 = new FixedCameraController();
			base.StartCoroutine(this.TransitionToNewCamera(newController2, instant));
			return;
		}
		default:
		{
			Debug.LogWarning("There is no camera controller defined for this type");
			FixedCameraController newController3 = new FixedCameraController();
			base.StartCoroutine(this.TransitionToNewCamera(newController3, instant));
			return;
		}
		}
	}

	private void FindUserCar()
	{
		// Keeps the last object tagged "Player". If none is found, userCar stays null and
		// LateUpdate skips the FOV and blur updates.
		foreach (CarMove carMove in UnityEngine.Object.FindObjectsOfType<CarMove>())
		{
			if (carMove.CompareTag("Player"))
			{
				this.userCar = carMove;
			}
		}
	}

	private void SetupRadialBlurEffect()
	{
		if (GameSettings.Instance.data.qulityType == QualityType.Fantastic)
		{
			this.RadialEffect = base.GetComponent<MotionBlur>();
			this.RadialEffect.blurAmount = 0f;
			// Scales blur by top speed. A maxSpeed of 175 gives t 0.5 and an amount of 0.8; 150 or
			// below gives 0.6; 200 or above gives 1.
			float t = Mathf.Clamp01((this.userCar.maxSpeed - 150f) / 50f);
			this.CarSpecificBlurAmount = Mathf.Lerp(0.6f, 1f, t);
			return;
		}
		if (this.RadialEffect != null)
		{
			// Dropping the reference makes UpdateEffect return early from now on.
			this.RadialEffect.enabled = false;
			this.RadialEffect = null;
		}
	}

	private void UpdateEffect()
	{
		if (this.RadialEffect == null)
		{
			return;
		}
		if (this.userCar.nitroInUse && this.userCar.FakeSpeedInKm > 100f)
		{
			// Eases toward -0.022 times the car's amount at FadeSpeed per second. With FadeSpeed
			// 0.01 and amount 1, a full fade-in takes 2.2 seconds.
			this.RadialEffect.RadialBlurScale = Mathf.MoveTowards(this.RadialEffect.RadialBlurScale, -0.022f * this.CarSpecificBlurAmount, this.FadeSpeed * Time.deltaTime);
			this.RadialEffect.enabled = true;
			return;
		}
		this.RadialEffect.RadialBlurScale = Mathf.MoveTowards(this.RadialEffect.RadialBlurScale, 0f, this.FadeSpeed * Time.deltaTime);
		// The component is disabled only once the scale has fully returned to zero.
		if (this.RadialEffect.RadialBlurScale == 0f)
		{
			this.RadialEffect.enabled = false;
		}
	}

	private void UpdateFOV()
	{
		// Recovers toward 48 at 2 degrees per second, undoing any narrowing from Shake.
		this.BaseFOV = Mathf.MoveTowards(this.BaseFOV, 48f, 2f * Time.deltaTime);
		if (this.userCar.FakeSpeedInKm < 100f)
		{
			this.cam.fieldOfView = this.BaseFOV;
			return;
		}
		// Widens by up to 4 degrees between 100 and 200 km/h, so 150 km/h adds 2. Nitro adds
		// another 0.1.
		float num = (this.userCar.FakeSpeedInKm - 100f) / 100f;
		num = Mathf.Clamp01(num);
		this.cam.fieldOfView = this.BaseFOV + num * 4f + 0.1f * (float)(this.userCar.nitroInUse ? 1 : 0);
	}

	private void ShakeOnHighSpeed()
	{
		if (this.userCar.FakeSpeedInKm < 100f)
		{
			return;
		}
		// Jitter grows from 0 at 100 km/h to a peak of 0.08 degrees at 200 km/h.
		float num = (this.userCar.FakeSpeedInKm - 100f) / 100f;
		num = Mathf.Clamp01(num);
		Vector3 vector;
		vector.z = 0f;
		vector.x = UnityEngine.Random.Range(-1f, 1f) * num;
		vector.y = UnityEngine.Random.Range(-1f, 1f) * num;
		this.myTransform.localEulerAngles = this.originalRotation + vector * 0.08f;
	}

	public Transform target;

	public float Offset;

	public MotionBlur RadialEffect;

	public float FadeSpeed = 0.01f;

	public float PositionShake = 2f;

	public float CarSpecificBlurAmount = 1f;

	public Transform MotionParticle;

	private Transform myTransform;

	private bool OnShake;

	/// <summary>
	/// Shake weight, counting down from 1 to 0.
	/// </summary>
	private float w;

	private float BaseFOV = 48f;

	private CarMove userCar;

	private Camera cam;

	private Vector3 originalRotation;

	private bool zooming;

	private float BaseY;

	private bool IsInTransition;

	/// <summary>
	/// Starts as an empty delegate so ToggleCamera can invoke it without a null check.
	/// </summary>
	public Action OnCameraChanged = delegate()
	{
	};

	private CameraController controller;

	private CameraFixed.Data data;

	public enum CameraType
	{
		FixedCam,
		Third,
		Front
	}

	/// <summary>
	/// Persisted under the "CameraSetting" key outside Career mode.
	/// </summary>
	public class Data
	{
		public CameraFixed.CameraType type;
	}
}
