/*
 * Moves the first `GarageCamera` in the scene to the preset `pos` when `OnClick` is called.
 */
using UnityEngine;

public class SetGarageCameraToSpecialPosition : MonoBehaviour {
	public CameraPolarPos pos;
	GarageCamera garageCamera;
	void Awake()
	{
		garageCamera = FindObjectOfType<GarageCamera> ();
	}
	public void OnClick()
	{
		garageCamera.MoveToSpetialPolarPosition (pos);
	}
}
