using UnityEngine;

public class TimeShift : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // A random start point keeps copies of the same loop from playing in step.
        GetComponent<AudioSource>().time = Random.Range(0, GetComponent<AudioSource>().clip.length);
	}
}
