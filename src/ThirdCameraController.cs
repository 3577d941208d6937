/*
 * Third-person camera settings. It places the camera at a fixed world offset from the target,
 * widens the field of view with speed, and returns fixed values for rotation, shake, motion effect
 * and overtake offset.
 */
using UnityEngine;

public class ThirdCameraController : CameraController  
{
	public Vector3 Rotation = Vector3.right * 5;
	public Vector3 Offset = new Vector3(0f, 2.8f, -6.5f);

	private float BaseFOV = 60f;

	public ThirdCameraController( Transform CameraTransform ) : base() 
	{
        // Field initializers run before this body, so `Rotation` is still (5, 0, 0) here.
        CameraTransform.rotation = Quaternion.Euler(Rotation);
    }

	public override void UpdateCamPos(Transform cameraTransform, Transform Target)
	{
		// The offset is in world space, so the camera does not turn with the target.
		Vector3 pos = Target.position + Offset;
        cameraTransform.position = pos;
    }

	public override void UpdateFOV(Camera cam, CarMove UserCar)
	{
		// Eases toward 60 at 2 degrees per second.
		BaseFOV = Mathf.MoveTowards ( BaseFOV,60f,  2 * Time.deltaTime);
		if (UserCar.FakeSpeedInKm < 100)
		{
			cam.fieldOfView = BaseFOV;
		} else 
		{
			// Adds up to 6 degrees between 100 and 200 km/h. At 150 km/h, lerp is 0.5 and the
			// result is BaseFOV + 3, plus 0.3 while nitro is in use.
			float lerp = (UserCar.FakeSpeedInKm - 100) / (100f);
			lerp = Mathf.Clamp01 (lerp);
            cam.fieldOfView = BaseFOV + lerp * 6f + 0.3f * (UserCar.nitroInUse ? 1 : 0);
		}

    }


	public override Quaternion GetDefaultRot()
	{
		return Quaternion.Euler (Rotation);
	}

	public override Vector3 GetMotionEffectLocalPos()
	{
		return Vector3.forward * 55 + Vector3.up;
	}

	public override float GetShakeIntensity ()
	{
		return 2;
	}

	public override Vector3 GetOvertakeWorldOffset ()
	{
		return Vector3.forward + Vector3.up * 0.3f;
	}
}
