/*
 * Destroys its game object once MaximumTime seconds pass after Start, or earlier when
 * CheckOutOfView is set and its bounds leave the main camera's view.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour {
	
	float StartTime;
	Camera cam;
	
	public float MaximumTime = 10;
	public bool CheckOutOfView = true;
	
	void Start ()
	{
		StartTime = Time.time;
		cam = Camera.main;
	}

	void Update () {
		if(Time.time - StartTime >= MaximumTime){
			Die();
			return;
		}
		
		if(CheckOutOfView){
			Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
			Bounds b = new Bounds(Vector3.zero,Vector3.zero);
			// Renderer bounds override collider bounds, and with neither a zero-size box at the
			// world origin is tested.
			if(GetComponent<Collider>()!=null)
				b = GetComponent<Collider>().bounds;
			if(GetComponent<Renderer>()!=null)
				b = GetComponent<Renderer>().bounds;
			
			if ( ! GeometryUtility.TestPlanesAABB(planes, b) )
			{
				Die();
				return;
			}
		}
	}
	
	
	void Die(){
		Destroy(gameObject);
	}
	
}
