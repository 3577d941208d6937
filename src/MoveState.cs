/*
 * Sets Animator flags from an EnemyShot's shooting state and from this object's sideways motion in
 * Root's local space.
 */
using UnityEngine;

public class MoveState : MonoBehaviour {
	
	public EnemyShot Refrence;
	
	public Animator animator;
	public Transform Root;
	
	Vector3 LastPos;
	
	Transform myTransform;
	float RightTime=0,LeftTime=0;
	/// <summary>
	/// A missing reference disables the component, but only a missing Root returns early.
	/// </summary>
	void Start ()
	{
		if(Refrence==null){
			Debug.LogError("Not Refrenced!");
			enabled=false;
		}
		if(animator==null){
			Debug.LogError("Animator is NULL");
			enabled=false;
		}
		if(Root==null){
			Debug.LogError("Root is NULL");
			enabled=false;
			return;
		}
		myTransform=transform;
		LastPos=Root.InverseTransformPoint(myTransform.position);
	}
	
	void LateUpdate ()
	{
		animator.SetBool("IsShooting",Refrence.state==ShootingState.Shooting);
		
		Vector3 pos = Root.InverseTransformPoint(myTransform.position);
		Vector3 deltaPos = pos-LastPos;
		LastPos=pos;
		
		// Steps under about 0.022 units per frame (squared 0.0005) are ignored, and the timers
		// keep running down.
		if(deltaPos.sqrMagnitude>0.0005f){
			if(Vector3.Dot(-Vector3.right , deltaPos)>0){
				// The flag stays true for 0.2 seconds after the last movement, because both timers
				// drop by one per second.
				LeftTime=0.2f;
				RightTime=0f;
			}else{
				LeftTime=0f;
				RightTime=0.2f;
			}
		}
		
		animator.SetBool("MoveRight",RightTime>0);
		animator.SetBool("MoveLeft",LeftTime>0);
		    
		RightTime-=1f*Time.deltaTime;
		LeftTime-=1f*Time.deltaTime;
	}
}
