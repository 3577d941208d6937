/*
 * Reads steering, throttle, brake and nitro input each frame from the accelerometer, the keyboard
 * and UI touch controls, and writes it onto the CarMove tagged Player. UI callbacks such as the
 * steer slider, the side buttons and the nitro button only set fields like TouchSteerValue,
 * touchInput and nitroRequset. Update then merges those fields with the keyboard axes and the game
 * settings. Start must find the player car before Update runs, and Awake publishes the component
 * through Instance.
 */
using UnityEngine;

public enum SteeringType
{
	Acclerometer, //0
	Analog, //1,
	Button,
	SideButton
}
public enum EngineType
{
	AccelerationFactor,
	Simple,
	Mecanim
};

public enum SteerType
{
	Normal = 0,
	TiltAngle = 1,

}

/// <summary>
/// Handling Car input and movments
/// </summary>
public class CarInput : MonoBehaviour
{
	/* PUBLIC Variables */

	public static CarInput Instance { get; set; }

	public Collider GasPedalCollider;

	public bool Acclerating { get; private set; }

	/* PRIVATE Variebles */

	CarMove car;

	float accelerometerCurrntX;
	float keyboardCurrntX;

	TouchInput touchInput;

	bool nitroRequset = false;
	private float SteerSliderValue;
	private float TouchSteerValue;
	/// <summary>
	/// Per-frame scale factor. With filterSpeed 48 the accelerometer lerp moves 48 × 0.016666668 =
	/// 0.8 of the way each frame, and touchSpeed 48 gives a touch steer of 0.8.
	/// </summary>
	const float Epsilon = 0.016666668f;
	/// <summary>
	/// Counts the side steer buttons currently held, so releasing one while the other is still down
	/// switches steering to the held side.
	/// </summary>
	int pressesCount = 0;
	float nitroingTime;
	bool NitroPrees;

	/* PUBLIC */

	/// <summary>
	/// The speed of changing steer value in the begging
	/// </summary>
	public float filterSpeed = 48;
	
	/// <summary>
	/// The sensitivity of the acceleromter
	/// </summary>
	public float sensitivity = 4;
	
	/// <summary>
	/// Seconds nitro must run with the button held before double nitro switches on by itself.
	/// </summary>
	public float TimeToDoubleNitro=3;


	float keyboardSpeed = 40;
	public float touchSpeed = 48;

	/* Events */
	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		CarMove[] carsMove = FindObjectsOfType<CarMove>();
		for (int i = 0; i < carsMove.Length; i++)
		{
			if (carsMove[i].CompareTag("Player"))
			{
				car = carsMove[i];
				break;
			}
		}
	}

	void Update()
	{
		if (GameSettings.Instance.data.steeringType == SteeringType.Acclerometer)
		{
			//Steer left and right with the MEMS accelerometer
			accelerometerCurrntX = Mathf.Lerp(accelerometerCurrntX, Input.acceleration.x * sensitivity, Epsilon * filterSpeed);
			// Tilt steering clears touch steer so a stale slider or button value can't mix with
			// it.
			TouchSteerValue = 0;
		}
		else
		{
			accelerometerCurrntX = 0;
		}

		// A full keyboard axis gives 40 × 0.016666668 ≈ 0.67 steer.
		keyboardCurrntX = Input.GetAxisRaw("Horizontal") * Epsilon * keyboardSpeed;

		car.Steer = MathHelper.MaxValue(accelerometerCurrntX, keyboardCurrntX, TouchSteerValue);

		UpdateAcclerationStatues();

		// Braking is set first because accelerating is forced false whenever braking is true.
		car.braking = touchInput.Brake || Input.GetAxisRaw("Vertical") < 0;

		car.accelerating = Acclerating =
			   (touchInput.Throttle || Input.GetAxisRaw("Vertical") > 0 || GameSettings.Instance.data.accerationType == AccelerationType.Auto) && !car.braking;

		// Before the race starts, all drive flags are cleared but nitroRequset is not, so a nitro
		// press made earlier takes effect on the first started frame.
		if (!GameManager.Instance.GameStarted)
		{
			car.accelerating = false;
			car.braking = false;
			car.nitroInUse = false;
			return;
		}

		nitroRequset = nitroRequset || Input.GetKeyDown(KeyCode.RightShift);
		if (car.nitroInUse && !car.IsUsingDoubleNitroPower)
		{
			// This check runs before nitroInUse is set below. So the first press only starts
			// nitro, and a second press during nitro doubles it. Holding the button past
			// TimeToDoubleNitro also doubles it.
			if (nitroRequset || (nitroingTime > TimeToDoubleNitro && (NitroPrees || Input.GetKey(KeyCode.RightShift))))
			{
				car.UseDoubleNitroPower();
			}
			nitroingTime += Time.deltaTime;
		}
		else
		{
			nitroingTime = 0f;
		}


		if (nitroRequset)
		{
			car.nitroInUse = true;
		}
		nitroRequset = false;
	}

	public void CarThrottlePress()
	{
	}

	public void CarThrottleRelease()
	{
	}

	public void CarBrakePress()
	{
		touchInput.Brake = true;
	}

	public void CarBrakeRelease()
	{
		touchInput.Brake = false;
	}

	public void CarNitroClick()
	{
	}

	public void CarNitroPress()
	{
		nitroRequset = true;
		NitroPrees = true;
	}

	public void CarNitroRelease()
	{
		NitroPrees = false;
	}

	public void SteerSliderValueChange()
	{
		if (GameSettings.Instance.data.steeringType == SteeringType.Analog)
		{
			// Maps the slider from 0..1 to -1..1. Values within ±0.1 of the centre count as no
			// steer, otherwise 1 becomes 1 × 48 × 0.016666668 = 0.8.
			SteerSliderValue = MathHelper.ToNewRange(UIProgressBar.current.value, 0f, 1f, -1f, 1f);
			if (Mathf.Abs(SteerSliderValue) > 0.1)
			{
				TouchSteerValue = SteerSliderValue * touchSpeed * Epsilon;
			}
			else
				TouchSteerValue = 0;
		}
	}

	public void SteerButtonValueChange()
	{
		if (GameSettings.Instance.data.steeringType == SteeringType.Button)
		{
			SteerSliderValue = MathHelper.ToNewRange(UIProgressBar.current.value, 0f, 1f, -1f, 1f);
			// Button mode uses a wider ±0.23 dead zone and only the sign, so any value outside it
			// steers at the full 0.8.
			if (Mathf.Abs(SteerSliderValue) > 0.23f)
			{
				TouchSteerValue = Mathf.Sign(SteerSliderValue) * touchSpeed * Epsilon;
			}
			else
				TouchSteerValue = 0;
		}
	}
	public void RightSteerButtonPressed()
	{
		pressesCount++;
		if (GameSettings.Instance.data.steeringType == SteeringType.SideButton)
		{
			TouchSteerValue = touchSpeed * Epsilon;
		}
	}

	public void LeftSteerButtonPressed()
	{
		pressesCount++;
		if (GameSettings.Instance.data.steeringType == SteeringType.SideButton)
		{
			TouchSteerValue = -1f * touchSpeed * Epsilon;
		}
	}

	public void RightSteerButtonReleased()
	{
		// Assumes the button still held is the left one. Example: hold right, then left, then
		// release right; the count drops to 1 and steer becomes -0.8.
		pressesCount--;
		if (pressesCount <= 0)
			TouchSteerValue = 0;
		else if (GameSettings.Instance.data.steeringType == SteeringType.SideButton)
			TouchSteerValue = -1f * touchSpeed * Epsilon;
	}

	public void LeftSteerButtonReleased()
	{
		pressesCount--;
		if (pressesCount <= 0)
			TouchSteerValue = 0;
		else if (GameSettings.Instance.data.steeringType == SteeringType.SideButton)
			TouchSteerValue = touchSpeed * Epsilon;
	}

	private void UpdateAcclerationStatues()
	{
		// In Auto mode Throttle is left as it was, since Update already treats Auto as
		// accelerating.
		if (GameSettings.Instance.data.accerationType != AccelerationType.Manual) return;

		// Handle finger movements based on touch phase
		int touchCount = Input.touchCount;
		for (int i = 0; i < touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			Ray touchedRay = UICamera.currentCamera.ScreenPointToRay(touch.position);
			// Tests the touch ray against the pedal collider's world-space bounding box, not its
			// exact shape, and the first touch that hits ends the search.
			if (GasPedalCollider.bounds.IntersectRay(touchedRay))
			{
				touchInput.Throttle = true;
				return;
			}
		}

		touchInput.Throttle = false;
	}

	struct TouchInput
	{
		public bool Throttle;
		public bool Brake;
	}
}
