using UnityEngine;

/// <summary>
/// One view of the race camera, driven by CameraFixed: where the camera sits, its field of view and
/// the offsets its effects use. Views that also steer the camera's rotation every frame say so in
/// ImplementsCameraRealTimeRotation.
/// </summary>
public abstract class CameraController
{
	public abstract void UpdateCamPos(Transform cameraTransform, Transform Target);

	public abstract void UpdateFOV(Camera cam, CarMove UserCar);

	public abstract Quaternion GetDefaultRot();

	public abstract Vector3 GetMotionEffectLocalPos();

	public abstract Vector3 GetOvertakeWorldOffset();

	public virtual bool ImplementsCameraRealTimeRotation()
	{
		return false;
	}

	public virtual void UpdateCamRot(Transform cameraTransform, Transform Target)
	{
	}

	/// <summary>
	/// Multiplies the shake CameraFixed asks for.
	/// </summary>
	public virtual float GetShakeIntensity()
	{
		return 1f;
	}
}
