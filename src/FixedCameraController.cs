/*
 * Overhead follow view. The camera keeps a fixed height and z distance from the target, follows a
 * quarter of its sideways movement, and pitches 32.77 degrees.
 */
using UnityEngine;

public class FixedCameraController : CameraController
{
	public override void UpdateCamPos(Transform cameraTransform, Transform Target)
	{
		// A target at x 4 puts the camera at x 1.
		cameraTransform.position = new Vector3(Target.position.x * 0.25f, this.BaseY, Target.position.z + this.ZOffset);
	}

	public override void UpdateFOV(Camera cam, CarMove userCar)
	{
		// This controller's own BaseFOV eases toward 48 at 2 degrees per second. Above 100 km/h,
		// each further 100 km/h adds up to 4 degrees, so 150 km/h gives 50.
		this.BaseFOV = Mathf.MoveTowards(this.BaseFOV, 48f, 2f * Time.deltaTime);
		if (userCar.FakeSpeedInKm < 100f)
		{
			cam.fieldOfView = this.BaseFOV;
			return;
		}
		float num = (userCar.FakeSpeedInKm - 100f) / 100f;
		num = Mathf.Clamp01(num);
		cam.fieldOfView = this.BaseFOV + num * 4f + 0.1f * (float)(userCar.nitroInUse ? 1 : 0);
	}

	public override Quaternion GetDefaultRot()
	{
		return Quaternion.Euler(32.77f, 0f, 0f);
	}

	public override Vector3 GetMotionEffectLocalPos()
	{
		return new Vector3(0f, 31.8f, 51f);
	}

	public override Vector3 GetOvertakeWorldOffset()
	{
		return Vector3.forward;
	}

	public float ZOffset = -9.9f;

	private float BaseFOV = 48f;

	private float BaseY = 9.86f;
}
