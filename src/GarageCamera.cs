/*
 * Orbits the camera around `target` using spherical angles `teta` and `phie` and a `radius`.
 * Mouse, touch and keyboard input only change the `target*` values. `FixedUpdate` eases `new*`
 * toward them and keeps the step before in `previous*`. `Update` blends `previous*` to `new*` by
 * the time since the last fixed step, turns the result into a position and looks at the target.
 * `AutoRotate` and `MoveToSpetialPolarPositionRotine` run as coroutines started by name, so any
 * input stops them by name.
 */
using System.Collections;
using UnityEngine;

public class GarageCamera : MonoBehaviour
{

	/// <summary>
	/// When true, every input clamps `targetTeta` to [`MinTeta`, `MaxTeta`]. When false, the
	/// azimuth is unbounded.
	/// </summary>
	public bool limitTeta;
	public float MinTeta;


	public float radius = 6.9f;
	/// <summary>
	/// Every zoom input clamps `targetRadius` to [`minRadius`, `maxRadius`].
	/// </summary>
	public float minRadius = 3f;
	public float maxRadius = 8f;


	/// <summary>
	/// Every change to `targetPhie` is clamped to this range. The y offset is cos(`phie`), so 90
	/// keeps the camera level with the target and smaller values lift it above.
	/// </summary>
	public float MinPhie = 55;
	public float MaxPhie = 92f;
	public float MaxTeta = 90;


	public float teta = 144.5f;
	public float phie = 77.68f;
	/// <summary>
	/// Scales the x and y offsets but not z, which squashes the orbit.
	/// </summary>
	public float xScale = 0.7f;


	public Transform target;
	public float moveSensitivity = 1f;
	public float moveSpeed = 4;
	public float zoomSensitivity = 2.15f;
	public float zoomSpeed = 20;

	public float touchMoveSensitivity = 1f;
	public float touchZoomSensitivity = 2.15f;

	public float PhieSensitivityMultiplayer = 1f;
	public float TetaSpeedMultiplayer = 1f;

	/// <summary>
	/// Called with the new `targetRadius` after each zoom input. It is null-checked at each call.
	/// </summary>
	public GarageCamera.OnZoomValueChangedEvent OnZoomValueChanged;

	Transform myTransform;

	/// <summary>
	/// Input writes only these goals. `FixedUpdate` chases them.
	/// </summary>
	private float targetTeta;
	private float targetPhie;
	private float targetRadius;
	private Vector3 newPosition;


	/// <summary>
	/// `FixedUpdate`'s last two eased values. `Update` blends between them so motion stays smooth
	/// between fixed steps.
	/// </summary>
	private float previousTeta;
	private float newTeta;

	private float previousPhie;
	private float newPhie;

	private float previousRadius;
	private float newRadius;

	/// <summary>
	/// Seconds since the last `FixedUpdate`, which resets it to 0.
	/// </summary>
	private float InterPolateTime;

	private bool canMove;
	/// <summary>
	/// True while a mouse button is held or a finger is down. Its false-to-true edge captures
	/// `DeragBeginigPosition`.
	/// </summary>
	bool lastFrameDeragingState;
	bool HadTouchInPreviousFrame;
	Vector3 DeragBeginigPosition;
	void Awake()
	{
		// Sets every copy of each value equal, so the first blends start at rest.
		targetTeta = teta = previousTeta = newTeta = teta;
		targetPhie = phie = previousPhie = newPhie = phie;
		targetRadius = radius = previousRadius = newRadius = radius;
		myTransform = transform;

		targetRadius = radius;
		// For example, `teta` 0 and `phie` 90 give an x offset of radius*`xScale`, 6.9*0.7 = 4.83,
		// with y and z offsets of 0. `target` must be assigned before `Awake`, since this reads
		// `target.position`.
		newPosition.x = radius * xScale * (Mathf.Cos(teta * Mathf.Deg2Rad) * Mathf.Sin(phie*Mathf.Deg2Rad)) + target.position.x;
		newPosition.y = radius * xScale * Mathf.Cos(phie*Mathf.Deg2Rad) + target.position.y;
		newPosition.z = radius * (Mathf.Sin(teta*Mathf.Deg2Rad) * Mathf.Sin(phie*Mathf.Deg2Rad)) + target.position.z;


	}

	// Use this for initialization
	void Start()
	{
		myTransform.position = newPosition;
		myTransform.LookAt(target);
	}

	public void StartAutoRotate(float speed)
	{
		// Stopping first prevents two rotations from stacking. The string form is needed so
		// `StopCoroutine` by name can find it.
		StopCoroutine("AutoRotate");
		StartCoroutine("AutoRotate",speed);
	}
	public void StopRotate()
	{
		StopCoroutine("AutoRotate");
	}
	IEnumerator MoveToSpetialPolarPositionRotine(CameraPolarPos pos)
	{
		float w = 0;

		// Reduces all copies modulo 360 so the angle lerps start from a small value.
		teta = previousTeta = newTeta = targetTeta = teta % 360f;

		while (w < 1)
		{
			// Moves a fraction `w` of the remaining gap each frame. Writing `new*` and `target*`
			// too stops `FixedUpdate` from pulling back.
			phie = newPhie = Mathf.LerpAngle(phie, pos.targetPhie, w );
			targetPhie = phie;

			teta = newTeta = Mathf.LerpAngle(teta, pos.targetTeta, w );
			targetTeta = teta;

			radius = newRadius = Mathf.Lerp(radius, pos.targetRadius, w );
			targetRadius = radius;

			// `TransitionTime` is a rate. With 0.2, `w` reaches 1 after 1/0.2 = 5 seconds.
			w += Time.deltaTime * pos.TransitionTime;
			yield return null;
		}

		phie = targetPhie = pos.targetPhie;
		// `LerpAngle` at 1 lands on the target angle within 180 degrees of the current `teta`.
		// This avoids a full-turn jump in `Update`'s plain `Lerp`.
		teta = targetTeta = Mathf.LerpAngle(teta, pos.targetTeta, 1);
		radius = newRadius = targetRadius = pos.targetRadius;
	}

	IEnumerator AutoRotate( float speed)
	{
		while (true)
		{
			// `speed` is in degrees per second. For example, 359.9 + 0.3 gives 0.2 after the
			// modulo, and the wrap shift is -360.
			float unwrapped = targetTeta + speed * Time.deltaTime;
			targetTeta = unwrapped % 360f;
			// Shifts the smoothed copies by the same whole turns so the blend keeps its direction.
			float wrapShift = targetTeta - unwrapped;
			newTeta += wrapShift;
			previousTeta += wrapShift;
			teta += wrapShift;
			yield return null;
		}
	}

	public void MoveToSpetialPolarPosition(CameraPolarPos pos) {
		StopCoroutine("MoveToSpetialPolarPositionRotine");
		StartCoroutine("MoveToSpetialPolarPositionRotine",pos );
	}

	void Update()
	{
		if (target == null)
			return;

		if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.touchCount > 0) {
			if (lastFrameDeragingState == false)
			{
				DeragBeginigPosition = Input.mousePosition;
			}
			lastFrameDeragingState = true;
		} else {
			lastFrameDeragingState = false;
		}
		// Input is blocked only while a drag is in progress that began where `UICamera.Raycast`
		// reports a hit. While blocked, the position update below is skipped as well.
		canMove = !UICamera.Raycast (DeragBeginigPosition) || !lastFrameDeragingState;
		if (canMove) {
			#region mobile input
			if (Input.touchCount == 1 && Input.touches [0].phase == TouchPhase.Moved) {
				// Rescales the touch delta to this frame's duration. A zero touch delta time gives
				// NaN or Infinity, which falls back to 1.
				float timeDeltaCompanstate = Time.deltaTime / Input.touches [0].deltaTime;
				if (float.IsNaN (timeDeltaCompanstate) || float.IsInfinity (timeDeltaCompanstate))
					timeDeltaCompanstate = 1;
				StopCoroutine ("MoveToSpetialPolarPositionRotine");
				if (limitTeta == false) {
					// Dragging right lowers `teta`. Dragging up raises `phie`.
					targetTeta += -Input.touches [0].deltaPosition.x * timeDeltaCompanstate * touchMoveSensitivity * TetaSpeedMultiplayer;
				} else {
					targetTeta = Mathf.Clamp (targetTeta + -Input.touches [0].deltaPosition.x * timeDeltaCompanstate * touchMoveSensitivity * TetaSpeedMultiplayer, MinTeta, MaxTeta);
				}
				targetPhie = Mathf.Clamp (targetPhie + Input.touches [0].deltaPosition.y * timeDeltaCompanstate * touchMoveSensitivity * PhieSensitivityMultiplayer, MinPhie , MaxPhie);
				StopRotate ();
			} else if (Input.touchCount == 2) {
				float timeDeltaCompanstate = Time.deltaTime / Input.touches [0].deltaTime;
				if (float.IsNaN (timeDeltaCompanstate) || float.IsInfinity (timeDeltaCompanstate))
					timeDeltaCompanstate = 1;
				StopCoroutine ("MoveToSpetialPolarPositionRotine");
				Touch touchZero = Input.GetTouch (0);
				Touch touchOne = Input.GetTouch (1);

				// Rebuilds last frame's finger positions. If the fingers went from 300 px to 200
				// px apart, the difference of 100 adds 100*2.15*0.01 = 2.15 to the radius, so
				// pinching in zooms out.
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition * timeDeltaCompanstate;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition * timeDeltaCompanstate;

				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

				targetRadius = Mathf.Clamp (targetRadius + deltaMagnitudeDiff * touchZoomSensitivity * 0.01f, minRadius, maxRadius);
				if (OnZoomValueChanged != null) {
					OnZoomValueChanged (targetRadius);
				}
			}
			// Holds whether this frame has any touch. While a finger is down, mouse rotation and
			// the scroll wheel are ignored.
			HadTouchInPreviousFrame = Input.touchCount > 0;

			#endregion

			if (!HadTouchInPreviousFrame) {

				#region mouse input

				// Only the left button rotates. The right button only counts toward the drag
				// state.
				if (Input.GetMouseButton (0)) {
					if (Input.GetAxis ("Mouse X") != 0 || Input.GetAxis ("Mouse Y") != 0) {
						StopCoroutine ("MoveToSpetialPolarPositionRotine");
						if (limitTeta == false) {
							targetTeta += -Input.GetAxis ("Mouse X") * TetaSpeedMultiplayer * moveSensitivity;
						} else {
							targetTeta = Mathf.Clamp (targetTeta + -Input.GetAxis ("Mouse X") * TetaSpeedMultiplayer * moveSensitivity, MinTeta, MaxTeta);
						}
						targetPhie = Mathf.Clamp (targetPhie + Input.GetAxis ("Mouse Y") * PhieSensitivityMultiplayer * moveSensitivity, MinPhie, MaxPhie);
						StopRotate ();
					}
				}
				//zomm
				if (Input.GetAxis ("Mouse ScrollWheel") != 0) {
					StopCoroutine ("MoveToSpetialPolarPositionRotine");
					// Scrolling forward gives a positive axis value, which shrinks the radius.
					targetRadius = Mathf.Clamp (targetRadius - Input.GetAxis ("Mouse ScrollWheel") * zoomSensitivity, minRadius, maxRadius);
					if (OnZoomValueChanged != null) {
						OnZoomValueChanged (targetRadius);
					}
				}

				#endregion
			}

			//Keyboard Input
			if (Input.GetAxis ("Vertical") != 0 || Input.GetAxis ("Horizontal") != 0) {
				StopCoroutine ("MoveToSpetialPolarPositionRotine");
				if (limitTeta == false) {
					targetTeta += Input.GetAxis ("Horizontal") * moveSensitivity * TetaSpeedMultiplayer;
				} else {
					targetTeta = Mathf.Clamp (targetTeta + Input.GetAxis ("Horizontal") * moveSensitivity * TetaSpeedMultiplayer, MinTeta, MaxTeta);
				}
				targetPhie = Mathf.Clamp (targetPhie - Input.GetAxis ("Vertical") * moveSensitivity* PhieSensitivityMultiplayer, MinPhie, MaxPhie);
				StopRotate ();
			}

			if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl)) {
				StopCoroutine ("MoveToSpetialPolarPositionRotine");
				// Holding Ctrl with = moves in by 0.05*`zoomSensitivity` per frame (0.1075 with
				// the defaults), and Ctrl with - moves out. The event fires each frame Ctrl is
				// held, even with no change.
				targetRadius = Mathf.Clamp (targetRadius - (Input.GetKey (KeyCode.Equals) ? 0.05f : (Input.GetKey (KeyCode.Minus) ? -0.05f : 0)) * zoomSensitivity, minRadius, maxRadius);
				if (OnZoomValueChanged != null) {
					OnZoomValueChanged (targetRadius);
				}
			}

			InterPolateTime += Time.deltaTime;
			// `Mathf.Lerp` clamps t, so if frames outlast a fixed step, the value holds at `new*`.
			radius = Mathf.Lerp (previousRadius, newRadius, InterPolateTime / Time.fixedDeltaTime);
			teta = Mathf.Lerp (previousTeta, newTeta, InterPolateTime / Time.fixedDeltaTime);
			phie = Mathf.Lerp (previousPhie, newPhie, InterPolateTime / Time.fixedDeltaTime);


			newPosition.x = radius * xScale * (Mathf.Cos(teta * Mathf.Deg2Rad) * Mathf.Sin(phie*Mathf.Deg2Rad)) + target.position.x;
			newPosition.y = radius * xScale * Mathf.Cos(phie*Mathf.Deg2Rad) + target.position.y;
			newPosition.z = radius * (Mathf.Sin(teta*Mathf.Deg2Rad) * Mathf.Sin(phie*Mathf.Deg2Rad)) + target.position.z;
			myTransform.position = newPosition;
			myTransform.LookAt(target);
		}
	}

	void FixedUpdate()
	{
		previousTeta = newTeta;
		// The step is a share of the remaining gap. At `fixedDeltaTime` 0.02 and `moveSpeed` 4, a
		// 10 degree gap closes by 0.8 degrees.
		newTeta = Mathf.MoveTowards(newTeta, targetTeta, Time.fixedDeltaTime * Mathf.Abs(targetTeta - newTeta) * moveSpeed);
		previousPhie = newPhie;
		newPhie = Mathf.MoveTowards(newPhie, targetPhie, Time.fixedDeltaTime * Mathf.Abs(targetPhie - newPhie) * moveSpeed  );
		previousRadius = newRadius;
		newRadius = Mathf.MoveTowards(newRadius, targetRadius, Time.fixedDeltaTime * Mathf.Abs(targetRadius - newRadius) * zoomSpeed );
		InterPolateTime = 0;
	}

	public delegate void OnZoomValueChangedEvent( float value);
}
/// <summary>
/// One orbit preset that can be edited in the inspector, consumed by `MoveToSpetialPolarPosition`.
/// </summary>
[System.Serializable]
public class CameraPolarPos {
	public float targetPhie;
	public float targetTeta;
	public float targetRadius;
	public float TransitionTime = 0.2f;
}
