/*
 * Raises background loading priority and reads FileHelper's paths and GameManager.Instance during
 * Awake, discarding the strings, so their getters run at startup.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour {
	static GameObject loadingObj;
	// Use this for initialization
	void Awake () {

		Application.backgroundLoadingPriority = ThreadPriority.High;
		FileHelper.DataPath.ToString();
		FileHelper.InternalDataPath.ToString();
        Debug.Log("1111111111111111111111111111111111111111111111111");
		GameManager.Instance.ToString();
        Debug.Log("2222222222222222222222222222222222222222222222");
	}


	/// <summary>
	/// Shows at most one connecting overlay; the ended handler removes it whether or not the
	/// purchase succeeded.
	/// </summary>
	static void OnPurchaseFlowStarted() {
		if (loadingObj == null) 
		{
			loadingObj = Instantiate(Resources.Load("Prefabs/ConnectingUI")) as GameObject;
		}
	}

	static void OnPurchaseFlowEnded(bool success) {
		if (loadingObj != null) {
			Destroy(loadingObj);
			loadingObj = null;
		}
	}
}
