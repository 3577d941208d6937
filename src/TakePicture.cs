/*
 * Screenshot button. OnClick locks the button, shows a loading sprite and hides the listed
 * objects. Flash waits 0.1 s of unscaled time, plays a white alpha tween if present, then starts
 * ScreenshotManager.Save. OnFinish, subscribed to the save-finished event, restores the UI, shares
 * the image on Android and shows a confirmation.
 */
using UnityEngine;
using System.Collections;

public class TakePicture : MonoBehaviour {

	public UIWidget LoadingSprite;
	public GameObject WhiteFlash;
	public GameObject[] HideInShot;

	private string NormalSprite;
	private Collider button;

	void Start () {
		button = GetComponent<Collider>();
		// Paired with the unsubscribe in OnDestroy so a destroyed button gets no callbacks.
		ScreenshotManager.ScreenshotFinishedSaving += OnFinish;
		if(WhiteFlash != null)
			WhiteFlash.SetActive(false);
		if(LoadingSprite != null)
			LoadingSprite.enabled = false;
	}

	void OnDestroy(){
		ScreenshotManager.ScreenshotFinishedSaving -= OnFinish;
	}

	public void  OnClick () {
		// Disabling the collider blocks repeated clicks until OnFinish re-enables it.
		button.enabled = false;

		if (LoadingSprite != null)
			LoadingSprite.enabled = true;

		for (int i =0; HideInShot != null && i < HideInShot.Length; i ++)
			HideInShot[i].SetActive(false);

		StartCoroutine(Flash());
	}

	public void Flashfinish (){
		WhiteFlash.SetActive(false);
	}

	IEnumerator Flash () {
		float stime = Time.unscaledTime;
		// Unscaled time keeps the delay working even at time scale 0.
		while (Time.unscaledTime < stime + 0.1f)
			yield return null;

		if(WhiteFlash != null) {
			WhiteFlash.SetActive(true);
			TweenAlpha alpha = WhiteFlash.GetComponent<TweenAlpha>();
			alpha.tweenFactor = 0;
			alpha.PlayForward();
			// Waits for the tween to finish, then Sample(0, true) resets it to its start.
			while (alpha.tweenFactor < 1)
				yield return null;
			alpha.Sample(0, true);
		}

		StartCoroutine(ScreenshotManager.Save("Shot", Application.productName, true));
	}
	
	private void OnFinish(string path) {
		button.enabled = true;
		if (LoadingSprite != null)
			LoadingSprite.enabled = false;

	    string bundle = Application.identifier;

	    // Left empty, so the share text is the localized message alone.
	    string link_android = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            string share_text = Localization.Get("IMAGE_SHARE_TAKHTE_GAAZ");
            AndroidHelper.Instance.ShareImage(path, share_text + link_android);
        }

		// Hidden objects come back only after saving has finished.
		for (int i =0; HideInShot != null && i < HideInShot.Length; i ++)
			HideInShot[i].SetActive(true);
		EzMessageBox.Show (Localization.Get("SHOT_CAPTURED"));
	}
}
