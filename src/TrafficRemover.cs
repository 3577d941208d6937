/*
 * Sits on the Ignore Raycast layer; any Traffic-tagged collider entering its trigger is removed
 * and its manager index passed to OnTrafficDisabled.
 */
using UnityEngine;

public class TrafficRemover : MonoBehaviour {
	public System.Action<int> OnTrafficDisabled=(a)=>{};
	/// <summary>
	/// tag and layer settings
	/// </summary>
	void Awake()
	{
		gameObject.layer=LayerMask.NameToLayer("Ignore Raycast");
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Traffic"))
		{
			other.GetComponent<TrafficAI>().RemoveAnyway();
			OnTrafficDisabled(other.GetComponent<TrafficAI>().IndexInManager);
		}
	}

}
