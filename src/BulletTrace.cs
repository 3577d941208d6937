/*
 * Moves a tracer toward the point given to SetTarget and deactivates it on any trigger contact.
 */
using UnityEngine;

public class BulletTrace : MonoBehaviour {

	public Vector3 Target;
	public float Speed = 100;
	
	Vector3 FirstDir = Vector3.zero;
	
	void OnTriggerEnter(Collider other){
		Destroy();
	}
	
	public void SetTarget(Vector3 target){
		Target = target;
		FirstDir = (Target - transform.position).normalized;
	}
	
	public void Update(){
		Vector3 currDir = (Target - transform.position).normalized;
		// A negative dot product means the direction has flipped since SetTarget, so the target
		// was passed.
		if(Vector3.Dot(currDir,FirstDir)<0){
			Destroy();
		}else{
			transform.position += (Target - transform.position).normalized * Speed * Time.deltaTime;
		}
	}
	
	void Destroy()
	{
		gameObject.SetActive(false);
	}
}
