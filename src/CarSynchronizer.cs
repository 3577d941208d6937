/*
 * Drives one controlled car. It places the car and stores the new position as TargetPos, restarts
 * its CarMove and reads back its position. OnDestroy clears braking, nitro and steering and
 * unsubscribes from the blink component's crash event. A crash message blinks the car for 2.5
 * seconds and plays a collision sound when a sound controller exists, and OnCrached raises the
 * blink life count to int.MaxValue.
 */
using System;
using UnityEngine;

public class CarSynchronizer
{
	/// <summary>
	/// Each value is its own bit, so several states combine in one byte, e.g. NITRO | BRAKE is 3.
	/// </summary>
	[Flags]
	private enum CarMoveStates : byte
	{
		NONE = 0,
		NITRO = 1,
		BRAKE = 2,
		LEFT_EMISSION = 4,
		RIGHT_EMISSION = 8
	}

	private GameObject ControlledCar;

	private CarMove carMove;

	private TireMarkController tireMark;

	private CarSoundControllerNew soundController;

	private Vector3 TargetPos = Vector3.zero;

	private bool local = true;

	private const int LerpIntensity = 9;

	private float velocity;

	private UserCarBlinkAndResetOnCrash blink;

	public void SetCarTransform(Vector3 pos, Quaternion rot)
	{
		ControlledCar.transform.position = pos;
		ControlledCar.transform.rotation = rot;
		TargetPos = pos;
	}

	public void ResetCar()
	{
		carMove.Restart();
	}

	public void OnDestroy()
	{
		carMove.braking = false;
		carMove.nitroInUse = false;
		carMove.Steer = 0f;
		if (blink != null)
		{
			blink.OnCrachedEvent -= OnCrached;
		}
		if (!local && LevelChange.loadedLevelName == "MultiplayerMatchMaking" && !LevelChange.isLoadingLevel && ControlledCar != null)
		{
		}
	}

	public Vector3 GetCarPosition()
	{
		return ControlledCar.transform.position;
	}

	private void Update()
	{
	}

	private void CrashMessage()
	{
		blink.BlinkForSeconds(2.5f);
		if (soundController != null)
		{
			soundController.PlayCollisionSound();
		}
	}

	private void OnCrached()
	{
		blink.LifeCount = int.MaxValue;
	}
}
