/*
 * A component whose Start method does nothing.
 */
using UnityEngine;

public class UserTest : MonoBehaviour {

    void Start ()
    {
    }
	
}
