/*
 * Keeps a rigidbody asleep until it is clicked, then pushes it with a random impulse.
 */
using UnityEngine;

public class AddForeceOnClick : MonoBehaviour {
    public float foreceScale = 1f;

	void Awake () {
        GetComponent<Rigidbody>().Sleep();
	}

    public void OnClick()
    {
        // Each axis gets Random.value (0 to 1) times foreceScale, so the push is never negative on
        // any axis.
        GetComponent<Rigidbody>().AddForce(UnityEngine.Random.value * foreceScale, UnityEngine.Random.value * foreceScale, UnityEngine.Random.value * foreceScale, ForceMode.Impulse);
    }
}
