/*
 * Chooses which child shadow objects are active, based on the loaded level name. It re-runs on
 * `Awake`, on each level load and on each quality settings change.
 */
using UnityEngine;

public class ShadowController : MonoBehaviour
{
	void Awake()
	{
		UpdateShadow ();
	}


	void OnLevelWasLoaded( int lvl)
	{
		UpdateShadow ();
	}

	void OnEnable()
	{
		// Subscribing in `OnEnable` and unsubscribing in `OnDisable` means only enabled instances
		// react.
		GameSettings.Instance.OnQualitySettingsChanged += UpdateShadow;
	}

	void OnDisable()
	{
		GameSettings.Instance.OnQualitySettingsChanged -= UpdateShadow;
	}

	void UpdateShadow()
	{
		if (LevelChange.loadedLevelName == "TestLevel")
		{
			Transform garageShadow = transform.Find ("shadow-garage");
			if (garageShadow != null)
			{
				garageShadow.gameObject.SetActive (false);
			}
			Transform ingameShadow = transform.Find ("shadow-ingame");
			if (ingameShadow != null)
			{
				// 3001 is one past Unity's Transparent queue (3000). The change goes to the shared
				// material.
				ingameShadow.GetComponent<Renderer> ().sharedMaterial.renderQueue = 3001;
				ingameShadow.gameObject.SetActive (false);
			}
			return;
		}

		Transform shadow = transform.Find ("shadow-garage");
		if (shadow != null)
		{
			shadow.gameObject.SetActive (true);
		}
		shadow = transform.Find ("shadow-ingame");
		if (shadow != null)
		{
			shadow.gameObject.SetActive (false);
		}
	}

}
