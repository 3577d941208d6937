/*
 * Moves a traffic car straight along z at a speed picked at spawn, slows it when a forward ray
 * hits another rigidbody, eases it back otherwise, and stops it on a collision. The component
 * turns itself off in Start, and ComponentControllerOnVisible visibility changes then toggle it.
 * Enabling marks the car Moving and starts the repeating ScanForward. Disabling stops scanning,
 * zeroes velocity and sleeps the rigidbody. OnEnableEvent and OnDisableEvent let other components
 * follow these toggles. While IsChangingLine is set, ScanForward does not restore speed.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ComponentControllerOnVisible))]
public class TrafficAI : MonoBehaviour {

	public float minSpeed = 30;
	public float maxSpeed = 90;
	
	private float speed;
	public float Speed
	{
		get{ return speed;}
		// Setting Speed also resets TargetSpeed, the value ScanForward eases back to; negative
		// input is made positive.
		set{ speed = Mathf.Abs(value); TargetSpeed = speed; }
	}

	public int IndexInManager {get;set;}

	public TrafficState state;
	public bool IsCrashed{get{ return state == TrafficState.Crashed;}}

	Rigidbody myRigidbody;
	Transform myTransform;
	float TargetSpeed;
	public bool isBraking{get; private set;}
	
	
   public System.Action OnEnableEvent = () => {};
   public System.Action OnDisableEvent = () => {};
	
	// ###### INITIALIZING ######

	public void Awake ()
	{
		state = TrafficState.waiting;
	 	myRigidbody = GetComponent<Rigidbody>();
		myTransform = transform;
		
		// 0.2778 converts km/h to m/s, e.g. 90 km/h gives about 25 m/s.
		speed = UnityEngine.Random.Range(minSpeed,maxSpeed) * 0.2778f;
		TargetSpeed = speed;
		// On roads with opposite lanes, cars spawned on the negative-x side drive toward -z.
		MyMoveDirection = TrafficManager.Instance.HasOppositLines && myRigidbody.position.x < 0 ? -1 : 1;
		// The ray origin sits 0.02 past the collider's front face in the travel direction and 0.2
		// up.
		scanRayStartPointOffset = Vector3.forward * (this.MyMoveDirection * GetComponent<Collider>().bounds.extents.z + 0.02f) + Vector3.up * 0.2f;
	
		myRigidbody.Sleep();

		BlinkVisual visual = GetComponent<BlinkVisual>();
		if (visual != null) {
			visual.Reset ();
		} 
	}

	void Start ()
	{
		GetComponent<ComponentControllerOnVisible>().OnVisibleChange += OnVisibleChange;
		// Starts disabled; OnVisibleChange enables it once the car becomes visible.
		this.enabled = false;
		PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		LevelChange.OnLevelChanging += OnLoadingLevel;
	}

	void OnDestroy()
	{
		LevelChange.OnLevelChanging -= OnLoadingLevel;
		CancelInvoke("ScanForward");	
	}
	
	void OnEnable()
	{
		state = TrafficState.Moving;
		InvokeRepeating("ScanForward",0,scanRate);
		OnEnableEvent();
	}
	
	void OnDisable ()
	{
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		// Crashed is kept, so a later visibility change will not re-enable a crashed car.
		if(state != TrafficState.Crashed)
			state = TrafficState.waiting;
		CancelInvoke("ScanForward");
		StopCoroutine("BackToMyFirstSpeed");
		StopCoroutine("SyncSpeed");
		isBraking = false;
		myRigidbody.Sleep();
		
		OnDisableEvent();
	}

	void OnVisibleChange(bool state)
	{
		if (!state) 
		{
			this.enabled = false;
			myRigidbody.Sleep();
		}
		else if(!IsCrashed)
		{
			enabled = true;
		}
	}
	
	const float rayDistance = 12f;

	TrafficAI otherAI;
	// ###### PHISIC & MOVE ######
	
	void FixedUpdate ()
	{
		// Velocity is rewritten every physics step while enabled, so physics can't change the
		// car's speed or heading.
		myRigidbody.velocity = Vector3.forward *speed * MyMoveDirection;
	}
	
	public void RemoveIfNotVisibel()
	{
		if(!GetComponent<ComponentControllerOnVisible>().IsVisible)
		{
			// Parks the car 500 units back at a height set by IndexInManager, so parked cars don't
			// overlap.
			myTransform.position = new Vector3(0,IndexInManager*3,-500 * UnityEngine.Random.Range(1,2));
			base.enabled = false;
			myRigidbody.Sleep();
		}
	}

	public void RemoveAnyway()
	{
		myTransform.position = new Vector3(0,IndexInManager*3,-500 * UnityEngine.Random.Range(1,2));
		base.enabled = false;
		myRigidbody.Sleep();
	}

	bool isInresponsive;
	public void MakeInresponsive()
	{
		isInresponsive = true;
		myRigidbody.freezeRotation = true;
	}


	Ray scanRay;
	const float scanRate = 0.05f;
	RaycastHit scanInfo;
	Vector3 scanRayStartPointOffset;

	float MyMoveDirection;

	Transform PlayerTransform;
	void ScanForward()
	{
		scanRay.origin = myTransform.position + scanRayStartPointOffset;
		scanRay.direction = myTransform.forward;

		// hitDis uses the hit point stored by the previous scan, since it is computed before this
		// raycast updates scanInfo.
		float hitDis = Mathf.Abs(scanInfo.point.z - myTransform.position.z);

		if(Physics.Raycast(scanRay, out scanInfo, rayDistance) && scanInfo.collider.GetInstanceID() != GetComponent<Collider>().GetInstanceID() && scanInfo.rigidbody != null)
		{
			otherAI = scanInfo.collider.GetComponent<TrafficAI>();
			if(otherAI != null && otherAI.transform != null)
			{
				// A blocker ahead of the player is woken so it moves on unless crashed; if it is
				// behind the player, both cars are switched off.
				if (otherAI.GetComponent<Transform>().position.z > PlayerTransform.position.z)
				{

					if(!otherAI.IsCrashed)
						otherAI.enabled = true;

				}
				else
				{
					enabled = false;
					
					otherAI.enabled = false;
				}
				
			}
			float newSpeed = MathHelper.ToNewRange(hitDis, 0, rayDistance, 5, 2);
			// Speed is lerped toward a near-zero target, TargetSpeed times clamp01(hitDis/20)
			// times 0.001, e.g. 0.0005 of TargetSpeed at 10 m, at a rate set by newSpeed.
			speed = Mathf.Lerp(speed, TargetSpeed * Mathf.Clamp01(hitDis / 20) * 0.001f, scanRate * newSpeed);
			
			isBraking = true;
		}
		else if(!IsChangingLine)
		{
			// Speed is restored only when no lane change is in progress.
			speed = Mathf.Lerp(speed, TargetSpeed, Time.fixedDeltaTime*2);

			isBraking = false;
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		// After MakeInresponsive, collisions no longer crash the car.
		if (!isInresponsive) 
		{
			Crach();
		}
	}

    public bool IsChangingLine = false;

	void Crach()
	{
		state = TrafficState.Crashed;
		enabled = false;
	}

	void OnLoadingLevel()
	{
		CancelInvoke("ScanForward");
	}

}
