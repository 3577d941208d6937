/*
 * Plays an end-of-match camera shot. On a win or a loss it hands rendering from the main camera to
 * myCam and flies myCam from the main camera's pose to myCam's own scene pose while game time
 * slows. After a hold it fades a mesh to black and calls back. Awake caches the end pose and
 * switches everything off; PlayWinning or PlayLosing then attaches the rig to a target and starts
 * the matching coroutine, and LateUpdate keeps the rig on that target. The losing path also drives
 * a BlackWhiteEffect and eases position along positionCurve, where the winning path moves
 * linearly.
 */
using System.Collections;
using UnityEngine;

public class MultiplayerEndEffect : MonoBehaviour
{
	public Transform Target;

	public AnimationCurve positionCurve;

	public GameObject TextEffect;

	private Vector3 targetLocalPos;

	private Quaternion targetRotation;

	public Camera myCam;

	public Camera paperCam;

	public MeshRenderer fadeOutMesh;

	private Camera mainCam;

	private float targetFOV;

    public const float FADE_OUT_DURATION = 0.5f;

    private void Awake()
	{
		// myCam's pose in the scene is where the fly-in ends, so it must be read here before a
		// coroutine moves the camera.
		targetLocalPos = myCam.transform.localPosition;
		targetRotation = myCam.transform.rotation;
		targetFOV = myCam.fieldOfView;
		myCam.enabled = false;
		paperCam.enabled = false;
		mainCam = Camera.main;
		TextEffect.SetActive(false);
		// Disabling the component stops LateUpdate until PlayWinning or PlayLosing turns it back
		// on.
		enabled = false;
	}

	private void OnDestroy()
	{
		// The coroutines leave Time.timeScale at a small value after the fly-in, so destroying the
		// effect puts normal speed back.
		Time.timeScale = 1f;
	}

	private void LateUpdate()
	{
		if (base.transform != null && Target != null)
		{
			base.transform.position = Target.position;
		}
	}

	public void PlayWinning(Transform target, float duration, System.Action OnFinished = null)
	{
		Target = target;
		// Snapping to the target first matters: the coroutine starts at once and measures the main
		// camera in this object's local space before its first yield.
		LateUpdate();
		StartCoroutine(PlayingWinningEffect(duration, OnFinished));
		enabled = true;
	}

	public void PlayLosing(Transform target, float duration, System.Action OnFinished = null)
	{
		Target = target;
		LateUpdate();
		StartCoroutine(PlayingLosingEffect(duration, OnFinished));
		enabled = true;
	}

	private IEnumerator PlayingWinningEffect(float duration, System.Action OnFinished = null)
	{
		float t = 0f;
		Vector3 startinPos = base.transform.InverseTransformPoint(mainCam.transform.position);
		Quaternion startingRot = mainCam.transform.rotation;
		float startingFOV = mainCam.fieldOfView;
		myCam.enabled = true;
		mainCam.enabled = false;
		while (t < duration)
		{
			float progress = t / duration;
			myCam.transform.localPosition = Vector3.Lerp(startinPos, targetLocalPos, progress);
			base.transform.position = Target.position;
			Quaternion middle = Quaternion.LookRotation(Target.position - myCam.transform.position);
			// The inner Slerp turns from the main camera's rotation toward looking at the target.
			// Its weight is positionCurve doubled, and Slerp clamps it, so it saturates once the
			// curve reaches 0.5. The outer Slerp then blends that result toward the end rotation
			// by plain progress.
			myCam.transform.rotation = Quaternion.Slerp(Quaternion.Slerp(startingRot, middle, positionCurve.Evaluate(progress) * 2f), targetRotation, progress);
			myCam.fieldOfView = Mathf.Lerp(startingFOV, targetFOV, progress);
			t += Time.unscaledDeltaTime;
			// Game time slows as the cube of what remains, so progress 0.5 gives timeScale 0.125.
			// t advances by unscaled time, so the shot keeps its real-time length.
			Time.timeScale = Mathf.Clamp01((1f - progress) * (1f - progress) * (1f - progress));
			yield return null;
		}
		myCam.transform.localPosition = targetLocalPos;
		myCam.transform.rotation = targetRotation;
		myCam.fieldOfView = targetFOV;
		// This is a 2-second hold after the fly-in, and the fade below starts only once 0.5
		// seconds remain.
		t = 0.5f  * 4f;
		paperCam.enabled = true;
		Material fadeMat = fadeOutMesh.material;
		Color c = new Color(0f, 0f, 0f, 0f);
		fadeMat.color = c;
		while (t > 0f)
		{
			t -= Time.unscaledDeltaTime;
			if (t < FADE_OUT_DURATION)
			{
				// Alpha ramps from 0 to 1 over the last 0.5 seconds; for example, t = 0.25 gives
				// 0.5.
				c.a = 1f - t / FADE_OUT_DURATION;
				fadeMat.color = c;
			}
			yield return null;
			
		}
        // The last frame can end with t slightly above or below 0, so alpha is forced to exactly 1
        // before the callback.
        c.a = 1f;
        fadeMat.color = c;

        if (OnFinished != null)
        {
            OnFinished();
        }
    }

	private IEnumerator PlayingLosingEffect(float duration, System.Action OnFinished = null)
	{
		float t = 0f;
		Vector3 startinPos = base.transform.InverseTransformPoint(mainCam.transform.position);
		Quaternion startingRot = mainCam.transform.rotation;
		float startingFOV = mainCam.fieldOfView;
		BlackWhiteEffect blackWhiteEffect = myCam.GetComponent<BlackWhiteEffect>();
		blackWhiteEffect.enabled = true;
		myCam.enabled = true;
		mainCam.enabled = false;
		while (t < duration)
		{
			float progress = t / duration;
			// Unlike the winning shot, position eases along positionCurve rather than following
			// progress directly.
			myCam.transform.localPosition = Vector3.Lerp(startinPos, targetLocalPos, positionCurve.Evaluate(progress));
			base.transform.position = Target.position;
			Quaternion middle = Quaternion.LookRotation(Target.position - myCam.transform.position);
			myCam.transform.rotation = Quaternion.Slerp(Quaternion.Slerp(startingRot, middle, positionCurve.Evaluate(progress) * 2f), targetRotation, progress);
			myCam.fieldOfView = Mathf.Lerp(startingFOV, targetFOV, progress);
			// The black-and-white strength follows progress from 0 toward 1.
			blackWhiteEffect.value = progress;
			t += Time.unscaledDeltaTime;
			Time.timeScale = Mathf.Clamp01((1f - progress) * (1f - progress) * (1f - progress));
			yield return null;
		}
		myCam.transform.localPosition = targetLocalPos;
		myCam.transform.rotation = targetRotation;
		myCam.fieldOfView = targetFOV;
        t = 0.5f * 4f;

        paperCam.enabled = true;
        Material fadeMat = fadeOutMesh.material;
        Color c = new Color(0, 0, 0, 0);
        fadeMat.color = c;
        while (t > 0f)
        {
            t -= Time.unscaledDeltaTime;
            if (t < FADE_OUT_DURATION)
            {
                c.a = 1f - (t / FADE_OUT_DURATION);
                fadeMat.color = c;
            }
            yield return null;

        }
        c.a = 1f;
        fadeMat.color = c;

        if (OnFinished != null)
        {
            OnFinished();
        }
    }
}
