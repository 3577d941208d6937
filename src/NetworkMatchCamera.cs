/*
 * Plays an intro camera animation on a separate camera, then blends that camera into the main
 * camera's pose and field of view and hands control back. `Play` must come first, because `SetUp`
 * fills the fields that the other methods use. The caller's callback runs at the end.
 */
using System.Collections;
using UnityEngine;

public class NetworkMatchCamera : MonoBehaviour
{
	public TweenAlpha BGPanel;
	Camera mainCamera;
	Animator animator;
	Camera myCam;
	System.Action OnEffectEnded;
	Transform camTransform;
	public AnimationCurve CurveToMainCamera;
	public float TimeToReachMainCam = 0.6f;

	bool offsetApplied = false;

	void SetUp()
	{
		// The flag makes the -160 z shift of the parent happen only once, even if `Play` runs
		// again.
		if (offsetApplied == false) {
			transform.parent.position += Vector3.forward * -160;
			offsetApplied = true;
		}

		mainCamera = Camera.main;

		animator = GetComponent<Animator>();
		myCam = GetComponentInChildren<Camera>(true);
		camTransform = myCam.transform;
	}
	public void Play(System.Action OnFinished)
	{
		SetUp ();
		this.OnEffectEnded = OnFinished;
		StartCoroutine(DoJob());
	}

	public void OnAnimationPlaybackFinished()
	{
		animator.enabled = false;
		StartCoroutine(LerpToMainCam());
	}

	public void OnCameraCut()
	{
		if (BGPanel != null) {
			BGPanel.tweenFactor = 0;
			BGPanel.PlayForward ();
		}
	}

	IEnumerator DoJob()
	{
		// Waiting one frame delays the camera swap until after the calling frame.
		yield return null;
		mainCamera.enabled = false;
		myCam.enabled = true;
		animator.enabled = true;
		// Unscaled time keeps the animation running when `timeScale` is 0.
		animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		animator.Play("Starting_Camera",-1,0);
	}


	IEnumerator LerpToMainCam()
	{

		float timePassed = 0;
		Vector3 startPos = camTransform.position;
		Quaternion startRot = camTransform.rotation;
		float startFov = myCam.fieldOfView;
		while ( timePassed < TimeToReachMainCam ) {
			// At 0.3 s of 0.6 s, `lerp` is 0.5. Position and rotation go through the curve, while
			// field of view stays linear.
			float lerp = timePassed / TimeToReachMainCam;
			camTransform.position = Vector3.Lerp (startPos, mainCamera.transform.position, CurveToMainCamera.Evaluate(lerp));
			camTransform.rotation = Quaternion.Slerp (startRot, mainCamera.transform.rotation, CurveToMainCamera.Evaluate(lerp));
			myCam.fieldOfView = Mathf.Lerp (startFov, mainCamera.fieldOfView, lerp);
			timePassed += Time.unscaledDeltaTime;
			yield return null;
		}

		// The loop ends just short of 1, and switching back to the main camera hides the remaining
		// gap.
		myCam.enabled = false;
		mainCamera.enabled = true;
		if (OnEffectEnded != null) {
			OnEffectEnded ();
		}
	}

}
