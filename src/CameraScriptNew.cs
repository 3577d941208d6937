/*
 * A chase camera built on spherical coordinates around a target with a Rigidbody. Each LateUpdate
 * it eases a yaw angle behind the target's heading. For Back and Far it places the camera at a
 * distance and polar angle around the target; the other types use a fixed point in the target's
 * local space. Field of view eases toward a value chosen by type and smoothed speed, and is
 * written into a hand-built perspective matrix with oblique offsets. Back and Far aim at a second
 * spherical point around the target.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraScriptNew : MonoBehaviour
{
	private void Start()
	{
		this.myTransform = base.transform;
		// Entries not rewritten in UpdateState keep the camera's starting values.
		this.myProjectionMatrix = base.GetComponent<Camera>().projectionMatrix;
	}

	private void LateUpdate()
	{
		this.UpdateState();
	}

	private void FixedUpdate()
	{
		if (!this.target)
		{
			return;
		}
	}

	private void UpdateState()
	{
		if (!this.target)
		{
			return;
		}
		this.targetVelocityMagnitude = this.target.GetComponent<Rigidbody>().velocity.magnitude;
		if (this.canRotateBack && this.target.InverseTransformDirection(this.target.GetComponent<Rigidbody>().velocity).z < -5f)
		{
			// Applies when canRotateBack is set and the target moves backward faster than 5 units
			// per second. The +180 swings the camera to the other side.
			this.targetTeta = 270f - this.target.rotation.eulerAngles.y + 180f;
		}
		else
		{
			// Yaw 0 gives 270. In CalcPolarPosition, cos 270 is 0 and sin 270 is -1, which places
			// the camera on -z, behind a target facing +z.
			this.targetTeta = 270f - this.target.rotation.eulerAngles.y;
		}
		// The camera yaw eases at rotationMultiplier and the aim yaw at a faster 10. LerpAngle
		// takes the short way across 0/360.
		this.teta = Mathf.LerpAngle(this.teta, this.targetTeta, Time.deltaTime * this.rotationMultiplier);
		this.tetaForTarget = Mathf.LerpAngle(this.tetaForTarget, this.targetTeta, Time.deltaTime * 10f);
		// The signed opposite of the target's pitch, so a pitch of 10 trends toward -10.
		this.phieOffset = Mathf.Lerp(this.phieOffset, Mathf.DeltaAngle(this.target.transform.localRotation.eulerAngles.x, 0f), Time.deltaTime * 3f);
		if (this.type == RaceCameraType.Inside)
		{
			this.targetFov = this.minFov;
			this.targetPosition = this.target.TransformPoint(this.insideCameraPosition);
		}
		else if (this.type == RaceCameraType.Back)
		{
			this.distance = Mathf.Lerp(this.distance, this.backDistance, Time.deltaTime);
			this.phie = Mathf.Lerp(this.phie, this.backPhie, Time.deltaTime);
			this.targetFov = MathHelper.ToNewRange(this.velocityOfTarget, 0f, 90f, this.minFov, this.maxFov);
			this.CalcPolarPosition();
		}
		else if (this.type == RaceCameraType.Far)
		{
			this.distance = Mathf.Lerp(this.distance, this.farDistance, Time.deltaTime);
			this.phie = Mathf.Lerp(this.phie, this.farPhie, Time.deltaTime);
			this.targetFov = MathHelper.ToNewRange(this.velocityOfTarget, 0f, 90f, this.minFov, this.maxFov);
			this.CalcPolarPosition();
		}
		else if (this.type == RaceCameraType.Front)
		{
			this.targetFov = this.minFov;
			this.targetPosition = this.target.TransformPoint(this.frontCameraPosition);
		}
		else if (this.type == RaceCameraType.Hood)
		{
			this.targetFov = this.minFov;
			this.targetPosition = this.target.TransformPoint(this.hoodCameraPosition);
		}
		// Updated after this frame's FOV target was computed, so the speed-based FOV uses last
		// frame's smoothed speed.
		this.velocityOfTarget = Mathf.Lerp(this.velocityOfTarget, this.targetVelocityMagnitude, Time.fixedDeltaTime * 2f);
		base.GetComponent<Camera>().fieldOfView = Mathf.Lerp(base.GetComponent<Camera>().fieldOfView, this.targetFov, Time.deltaTime * 3f);
		// Standard perspective terms. 0.017453292 converts degrees to radians, and [0,0] is
		// cot(fov/2) divided by aspect. For fov 60 on 16:9, [1,1] is 1.732 and [0,0] is about
		// 0.974.
		this.myProjectionMatrix[0, 0] = 1f / Mathf.Tan(base.GetComponent<Camera>().fieldOfView / 2f * 0.017453292f) / ((float)Screen.width / (float)Screen.height);
		// horizObl and vertObl shift the projection centre off axis.
		this.myProjectionMatrix[0, 2] = this.horizObl;
		this.myProjectionMatrix[1, 1] = 1f / Mathf.Tan(base.GetComponent<Camera>().fieldOfView / 2f * 0.017453292f);
		this.myProjectionMatrix[1, 2] = this.vertObl;
		this.myProjectionMatrix[2, 2] = -(base.GetComponent<Camera>().farClipPlane + base.GetComponent<Camera>().nearClipPlane) / (base.GetComponent<Camera>().farClipPlane - base.GetComponent<Camera>().nearClipPlane);
		this.myProjectionMatrix[2, 3] = -(2f * (base.GetComponent<Camera>().farClipPlane * base.GetComponent<Camera>().nearClipPlane) / (base.GetComponent<Camera>().farClipPlane - base.GetComponent<Camera>().nearClipPlane));
		this.myProjectionMatrix[3, 2] = -1f;
		base.GetComponent<Camera>().projectionMatrix = this.myProjectionMatrix;
		this.myTransform.position = this.targetPosition;
		// Back and Far turn smoothly toward the aim point, Front and Hood copy the target's
		// rotation, and Inside leaves the rotation untouched.
		if (this.type == RaceCameraType.Back || this.type == RaceCameraType.Far)
		{
			// The aim point uses teta + 180, so it lies on the far side of the target from the
			// camera. With phie 93, cos is about -0.052, so at radius 16 it sits about 0.84 below
			// the target.
			this.cameraTargetPosition.x = this.radiusOfCameraTarget * (Mathf.Cos((this.tetaForTarget + 180f) * 0.017453292f) * Mathf.Sin((this.phieOfCameraTarget - this.phieOffset) * 0.017453292f));
			this.cameraTargetPosition.y = this.radiusOfCameraTarget * Mathf.Cos((this.phieOfCameraTarget - this.phieOffset) * 0.017453292f);
			this.cameraTargetPosition.z = this.radiusOfCameraTarget * (Mathf.Sin((this.tetaForTarget + 180f) * 0.017453292f) * Mathf.Sin((this.phieOfCameraTarget - this.phieOffset) * 0.017453292f));
			this.myTransform.rotation = Quaternion.Lerp(this.myTransform.rotation, Quaternion.LookRotation(this.target.position + this.cameraTargetPosition - this.myTransform.position), Time.deltaTime * 4f);
		}
		else if (this.type != RaceCameraType.Inside)
		{
			this.myTransform.rotation = this.target.rotation;
		}
		if (base.GetComponent<ParticleSystem>())
		{
			// Emission is zero up to a speed of 40 and rises with speed above that.
			if (this.targetVelocityMagnitude > 40f)
			{
				base.GetComponent<ParticleSystem>().emissionRate = MathHelper.ToNewRange(this.targetVelocityMagnitude, 0f, 100f, 0f, 7f);
				return;
			}
			base.GetComponent<ParticleSystem>().emissionRate = 0f;
		}
	}

	private void CalcPolarPosition()
	{
		// Polar angle is measured from vertical. With distance 5 and phie 82, the camera sits
		// about 0.70 up and 4.95 out. Adding phieOffset tilts it with the target's pitch.
		this.targetPosition.x = this.distance * (Mathf.Cos(this.teta * 0.017453292f) * Mathf.Sin((this.phie + this.phieOffset) * 0.017453292f)) + this.target.position.x;
		this.targetPosition.y = this.distance * Mathf.Cos((this.phie + this.phieOffset) * 0.017453292f) + this.target.position.y;
		this.targetPosition.z = this.distance * (Mathf.Sin(this.teta * 0.017453292f) * Mathf.Sin((this.phie + this.phieOffset) * 0.017453292f)) + this.target.position.z;
	}

	private void OnDrawGizmosSelected()
	{
		if (this.target)
		{
			Gizmos.color = Color.red;
			// Shows the aim point in the editor.
			Gizmos.DrawSphere(this.cameraTargetPosition + this.target.position, 0.3f);
		}
	}

	public Transform target;

	public RaceCameraType type = RaceCameraType.Back;

	public float backDistance = 5f;

	public float farDistance = 7f;

	public float backPhie = 82f;

	public float farPhie = 77f;

	public float radiusOfCameraTarget = 16f;

	public float phieOfCameraTarget = 93f;

	public float rotationMultiplier = 2f;

	public float horizObl;

	public float minFov = 40f;

	public float maxFov = 60f;

	public float vertObl = -0.25f;

	public Vector3 frontCameraPosition;

	public Vector3 hoodCameraPosition;

	public Vector3 insideCameraPosition;

	public AnimationCurve rotationDampingCurve;

	public bool canRotateBack;

	private Matrix4x4 myProjectionMatrix;

	private Transform myTransform;

	private Vector3 targetPosition;

	private Vector3 cameraTargetPosition;

	private float targetTeta;

	private float teta;

	private float tetaForTarget;

	private float phie;

	private float distance;

	private float targetFov;

	private float velocityOfTarget;

	private float phieOffset;

	private float targetVelocityMagnitude;

	private Vector3 randomVector;

	private float speedValue;
}
