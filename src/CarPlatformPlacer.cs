/*
 * Copies the scene GaragePlatform's rotation onto this object every LateUpdate. When LevelChange
 * signals a level change, it unsubscribes and then removes itself.
 */
using UnityEngine;
public class CarPlatformPlacer : MonoBehaviour
{
	Transform myTransform;
	Transform platform;

	void Awake ()
	{
		LevelChange.OnLevelChanging += OnLevelChanging;
		myTransform = transform;
		platform = GameObject.FindObjectOfType<GaragePlatform>().transform;
	}

	void OnLevelChanging()
	{
		LevelChange.OnLevelChanging -= OnLevelChanging;
		GameObject.Destroy(this);
	}

	void LateUpdate ()
	{
		if (myTransform == null || platform == null)
		{
			return;
		}
		myTransform.rotation = platform.rotation;
	}
}
