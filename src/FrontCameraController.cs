/*
 * Rides at Offset from the target and rolls the camera against the target's sideways speed, while
 * easing yaw to 0 and pitch to 10 degrees.
 */
using UnityEngine;

public class FrontCameraController : ThirdCameraController
{
	public FrontCameraController(Transform CameraTransform, Transform Target) : base(CameraTransform)
	{
		// Seeds LastX so the first frame's speed is not measured from zero.
		this.LastX = Target.position.x;
		CameraTransform.rotation = Quaternion.Euler(this.DefaultRot);
	}

	public override void UpdateCamPos(Transform cameraTransform, Transform Target)
	{
		Vector3 vector = Target.position + this.Offset;
		cameraTransform.position = vector;
	}

	public override Vector3 GetMotionEffectLocalPos()
	{
		return Vector3.forward * 60f + Vector3.up;
	}

	public override bool ImplementsCameraRealTimeRotation()
	{
		return true;
	}

	public override void UpdateCamRot(Transform cameraTransform, Transform Target)
	{
		float num = 0f;
		// A zero frame time leaves speed at 0 rather than dividing by zero.
		if (Time.deltaTime != 0f)
		{
			num = (Target.position.x - this.LastX) / Time.deltaTime;
		}
		this.LastX = Target.position.x;
		Vector3 eulerAngles = cameraTransform.eulerAngles;
		// Aims for -0.2 degrees of roll per unit per second of sideways speed, so moving right at
		// 5 gives -1 degree. All axes ease at 10 times deltaTime.
		eulerAngles.z = Mathf.LerpAngle(eulerAngles.z, -num * ZRotRange, LerpIntensity * Time.deltaTime);
		eulerAngles.y = Mathf.LerpAngle(eulerAngles.y, 0f, LerpIntensity * Time.deltaTime);
		eulerAngles.x = Mathf.LerpAngle(eulerAngles.x, this.DefaultRot.x, LerpIntensity * Time.deltaTime);
		cameraTransform.rotation = Quaternion.Euler(eulerAngles);
	}

	public override Vector3 GetOvertakeWorldOffset()
	{
		return Vector3.forward * 4f + Vector3.up * 0.5f;
	}

	public override Quaternion GetDefaultRot()
	{
		return Quaternion.Euler(this.DefaultRot);
	}

	public Vector3 Offset = new Vector3(0f, 1.3f, 1.5f);

	private Vector3 DefaultRot = new Vector3(10f, 0f, 0f);

	private float LastX;

	private const float ZRotRange = 0.2f;

	private const float LerpIntensity = 10f;
}
