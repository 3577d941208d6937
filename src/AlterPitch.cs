/*
 * Picks a random pitch between MinPitch and MaxPitch for an attached AudioSource once, on Awake,
 * and does nothing without one.
 */
using UnityEngine;

public class AlterPitch : MonoBehaviour {

    public float MinPitch = 0.9f;
    public float MaxPitch = 1.1f;
    // Use this for initialization
    void Awake()
    {
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().pitch = Random.Range(MinPitch, MaxPitch);
        }
    }
}
