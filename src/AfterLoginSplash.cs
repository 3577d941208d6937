/*
 * Shows the AfterLogginEnable object once a login reports success; a failed login leaves it as it
 * was.
 */
using UnityEngine;

public class AfterLoginSplash : MonoBehaviour {

	public GameObject AfterLogginEnable;

	void Start () {
	}
	
	public void OnLoginEnd(bool success)
	{
		if (success)
		{
			AfterLogginEnable.SetActive(true);
		}
	}
}
