/*
 * Keeps an `IsVisible` flag for an object, derived from its z distance to the main camera, and
 * raises `OnVisibleChange` when the flag flips. The check is polled every 0.5 s instead of every
 * frame. Polling stops on level change.
 */
using UnityEngine;
using System;

public class MessageOnVisible : MonoBehaviour
{
	/// <summary>
	/// Both delegates start empty so they can be invoked without null checks.
	/// </summary>
	public VisibleChangeEvent OnVisibleChange = delegate {
	};
	public Action<bool> OnSelfVisiblityChange = delegate {
	};
	public bool IsVisible { get; private set; }

	const float MaxDistanceToCamera = 90;
	public const float MinDistFromPlayer = -8f;
	Camera mainCam;
	Transform CameraTransform;
	Collider colliderBound;
	Renderer rendererBound;

	bool awakedCalled = false;

	private bool selfVisible = true;
	private bool otherVisible = true;

	public void Awake()
	{

		// `Awake` is public and guarded, so calling it early or twice does not duplicate the
		// polling or the subscription.
		if (awakedCalled) {
			return;
			
		}

		colliderBound = GetComponent<Collider> ();


		rendererBound = GetComponent<Renderer> ();


		mainCam = Camera.main;
		CameraTransform = mainCam.transform;

		if (colliderBound != null) {
			// The random start delay of 0 to 0.5 s staggers the polls of many instances across
			// frames.
			InvokeRepeating (ReflectionHelper.GetFunctionName (UpdateVisiblityCollider), UnityEngine.Random.Range (0f, 0.5f), 0.5f);
		} else {
			InvokeRepeating (ReflectionHelper.GetFunctionName (UpdateVisiblityRenderer), UnityEngine.Random.Range (0f, 0.5f), 0.5f);
		}
		IsVisible = false;
		OnVisibleChange (false);
		// Removing before adding keeps at most one subscription.
		LevelChange.OnLevelChanging -= OnLevelChanging;
		LevelChange.OnLevelChanging += OnLevelChanging;
		awakedCalled = true;

	}

	public void OnDestroy()
	{
		LevelChange.OnLevelChanging -= OnLevelChanging;

	}

	public void SetVisiblity( bool visiblity)
	{
		// Raises the event even when the value is unchanged.
		IsVisible = visiblity;
		OnVisibleChange (IsVisible);
	}

	public void SetOpponentVisiblity( bool opponentVisiblity)
	{
		otherVisible = opponentVisiblity;
		// The object stays visible if either side reports it visible.
		bool val = opponentVisiblity || selfVisible;
		if (val != IsVisible) {
			IsVisible = val;
			OnVisibleChange (IsVisible);
		}
	}

	void UpdateVisiblityCollider()
	{
		// In `RealtimeNetwork` mode the flag is forced false.
		if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork) {
			bool val = false;
			if (val != IsVisible) {
				IsVisible = val;
				OnVisibleChange (IsVisible);
			}
			return;
		}

		float zDistance = transform.position.z - CameraTransform.position.z;
		// Visible only when -1 < z offset < 90. For example, an offset of 50 is visible, while -2
		// or 95 is not.
		if (zDistance < MaxDistanceToCamera && zDistance > -1)
		{
			if (!IsVisible)
			{
				IsVisible = true;
				OnVisibleChange (IsVisible);
			}
		}
		else if (IsVisible)
		{
			IsVisible = false;
			OnVisibleChange (IsVisible);
		}
	}
	void UpdateVisiblityRenderer()
	{
		if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork) {
			bool val = false;
			if (val != IsVisible) {
				IsVisible = val;
				OnVisibleChange (IsVisible);
			}
			return;
		}

		float zDistance = transform.position.z - CameraTransform.position.z;
		if (zDistance < MaxDistanceToCamera && zDistance > -1)
		{
			if (!IsVisible)
			{
				IsVisible = true;
				OnVisibleChange (IsVisible);
			}
		}
		else if (IsVisible)
		{
			IsVisible = false;
			OnVisibleChange (IsVisible);
		}
	}

	void OnLevelChanging()
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so
		// `CancelInvoke` is skipped for it.
		if (this != null) {
			CancelInvoke ();
		}
	}

	public delegate void VisibleChangeEvent( bool visible);

}
