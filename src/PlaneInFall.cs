/*
 * Drives a falling plane. Its target body is launched, spun and drifted sideways toward a random
 * x, and this object follows it flat at ground height.
 */
using UnityEngine;

public class PlaneInFall : MonoBehaviour {
    public Transform Target;
    float FallX;

	// Use this for initialization
	void Start () {
	    if (Target == null)
        {
            // Without an assigned target, the parent body is used and given a forward speed of 25
            // and spin torque.
            Target = transform.parent;
            Target.GetComponent<Rigidbody>().velocity = Vector3.forward * 25;
            Target.GetComponent<Rigidbody>().AddTorque(Vector3.up * 720);
            Target.GetComponent<Rigidbody>().AddTorque(Vector3.right * 320);
        }

        // Integer Random.Range excludes the maximum, so FallX is a whole number from -3 to 2.
        FallX = Random.Range(-3, 3);
        // Detaching stops this object from inheriting the target's spin.
        transform.SetParent(null);
	}
	
	// Update is called once per frame
	void Update () {
        Target.GetComponent<Rigidbody>().AddTorque(Vector3.up * 1720 * Time.deltaTime);
        transform.position = new Vector3(Target.position.x,0,Target.position.z);
        transform.eulerAngles = Vector3.right * 90;

        // Only x moves here, toward FallX at 15 units per second.
        Target.transform.position = Vector3.MoveTowards(Target.transform.position,new Vector3(FallX , Target.transform.position.y ,Target.transform.position.z),15*Time.deltaTime);
	}
}
