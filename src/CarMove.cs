/*
 * Drives a car forward along z and sideways along x by writing Rigidbody velocity each physics
 * step, using a speed percent fed through speedCurve. Input code sets accelerating, braking,
 * nitroInUse and Steer. FixedUpdate turns these into changes of currentPercentOfSpeed, nitro use
 * and refill, and a lateral velocity. Awake precomputes the curve's nitro end key, the min speed
 * percent and two interval trees: one maps km/h back to a curve percent for braking and
 * LimitSpeed, the other maps measured km/h to gears. Restart reapplies items, re-runs Awake and
 * Start, then UnCrash.
 */
#region

using System;

#endregion

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IntervalTreeLib;
using UnityEngine.SceneManagement;

[System.Serializable]
public class GearData
{
    /// <summary>
    /// RPM percent reported at the gear's lower speed. Gear speeds are km/h and are compared with
    /// FakeSpeedInKm.
    /// </summary>
    public float MinRpm;
    public float minSpeed;
    public float maxSpeed;
}
[System.Serializable]
public class CarGearInfo
{
    public int currentGearIndex;
    public float CurrentGearPercent;
}
/// <summary>
/// Car movement logic
/// </summary>
public class CarMove : MonoBehaviour
{
	/// <summary>
	/// Invoked from FixedUpdate when nitroVolume drops below zero during nitro use.
	/// </summary>
	public Action OnNitroEnd;

	public GearData[] GearsData;

    public AnimationCurve speedCurve;
	
    public float  maxSpeed = 140;
	public float acceleration = 3.5f;
	public float BrakeReduceSpeed = 40;
	/// <summary>
	/// Floor speed used by the Steer scaling. UnCrash resets it to MinSpeedConst and Crash sets it
	/// to zero.
	/// </summary>
	private float currentMinSpeed = 8.334f;

	[HideInInspector]
	public float nitroVolume = 1;
	public float nitroPower = 1.2f;
	public float nitroUnitUsePerSec = 0.2f;
	public float nitroTimeTakeToFull = 20;
	
	public bool accelerating = false;
	public bool braking = false;
	public bool nitroInUse = false;

	public bool canStop = false;

	public PhysicMaterial crachPhysicMaterial;
	[HideInInspector]
	public PhysicMaterial defaultPhysicMaterial;
	
	/// <summary>
	/// Multiplies nitroPower while double nitro is active, and IsUsingDoubleNitroPower compares
	/// against it exactly.
	/// </summary>
	public const float DoubleNitroPower = 1.2f;
	public const float OverTakeNitro = 0.05f;
	public CarClassicItems classicItems;

    public float GearChangingTime = 0.1f;
    public float steerSpeed = 40;
    public float roadWhith = 12;
	
	/// <summary>
	/// Keys are curve speeds in km/h, and each MinMax maps one slice of the curve back to its
	/// percent range.
	/// </summary>
	IntervalTree<CarMove.MinMax, float> speedTree = new IntervalTree<MinMax,float>();
	IntervalTree<int, float> GearsSpeedTree;
	
	Transform myTransfom;
	Rigidbody myRigidbody;
	
	Vector3 newVelocity = Vector3.zero;
	Vector3 lastPosition;
	Vector3 myVelocityWithoutSPEED_CONSTANT = Vector3.zero;
	
	float currentPercentOfSpeed = 0;
	
	/// <summary>
	/// Rigidbody z velocity is the curve speed scaled up by this factor, and measured velocity is
	/// divided back by it.
	/// </summary>
	public const float SPEED_CONSTANT = 1.2f;

    
	float percentOfReduceSpeed;
	[HideInInspector]
	public float percentOfMinSpeed;
	float doubleNitroMultiplayer = 1;
	bool FillingNitroUp;
	const float doubleNitroAccelertorMultiplayer = 1.1f;
	
	float GearChangingTimeCountdown = 0;
	int lastGearIndex = 0;
	public int LastGearIndex
	{
		get
		{
			return lastGearIndex;
		}
	}
	float percentOfTurnningReduceSpeed;
	bool isItemsApplied;
	
	/// <summary>
	/// Top speed in km/h at the curve's end key. Awake recomputes it only when GearsData has
	/// entries.
	/// </summary>
	float MaxSpeedWithNitro = 190;
	const float x2NitroPower = 1.1f;
	const float x2Brake = 1.2f;
	const float x2NitroVolume = 0.8f;

	const float NitroRpmPercent = 0.2f;


    CarGearInfo m_GearInfo = new CarGearInfo();

	ImpactMomentum Impact;
	
	public bool ShouldPlaySound
	{
		get
		{
			// True only in the scene named TestLevel, and there only in realtime network mode or
			// while the component is active and enabled.
			return SceneManager.GetActiveScene().name == "TestLevel" && (GameManager.Instance.gameMode == GameMode.RealtimeNetwork || isActiveAndEnabled);
		}
	}
	
	public bool Crashed { get; private set; }
	public bool IsUsingDoubleNitroPower
	{
		get
		{
			return doubleNitroMultiplayer == DoubleNitroPower;
		}
	}
	public bool IsChangingGear
	{
		get
		{
			return GearChangingTimeCountdown > 0;
		}
	}

	public float CurrentMinSpeed
	{
		get
		{
			return currentMinSpeed;
		}
		set
		{
			currentMinSpeed = value;
		}
	}
	
	private void ApplyItems()
	{
		// Runs once per component, so repeated Restart calls don't compound the multipliers. For
		// example, x2NitroPower turns 1.2 into 1.32, not 1.452.
		if (!isItemsApplied)
		{
			isItemsApplied = true;
			if (classicItems.x2Brake)
			{
				BrakeReduceSpeed *= x2Brake;
			}
			
			if (classicItems.x2NitroPower)
			{
				nitroPower *= x2NitroPower;
			}
			
			if (classicItems.x2NitroVolume)
			{
				nitroUnitUsePerSec *= x2NitroVolume;
			}

			// Awake is re-run because the curve end key, the min speed percent and both trees
			// depend on the values changed above.
			Awake();
			
		}
	}


	/// <summary>
	/// Strat to register every thing for a new Gameplay
	/// </summary>
	public void Restart()
    {
		// Stops any running NitroFillUp before the nitro volume is reset.
		StopAllCoroutines();
		ApplyItems();
		lastPosition = transform.position;
        transform.rotation = Quaternion.identity;
        newVelocity = Vector3.zero;
		currentPercentOfSpeed = 0;
		myVelocityWithoutSPEED_CONSTANT = Vector3.zero;
		if(!classicItems.FullNitroVolume)
		{
			// Without the full-nitro item, a run starts at 35% nitro and refills from there.
			nitroVolume = 0.35f;
			StartCoroutine("NitroFillUp");
		}
		else
		{
			nitroVolume = 1;
		}
		// Start and UnCrash restore the rigidbody reference, constraints and min speed, and clear
		// the input flags.
		Start();
		UnCrash();
    }

	/// <summary>
	/// Edit speed curve
	/// </summary>
	[ContextMenu("Awake")]
	public void Awake () 
	{
		if(speedCurve.keys.Length>0)
		{
			Keyframe lastK =  speedCurve.keys[speedCurve.keys.Length-1];
			// Stretches the curve end to nitroPower × DoubleNitroPower, e.g. 1.2 × 1.2 = 1.44, so
			// double nitro tops out at 1.44 × maxSpeed.
			lastK.time = nitroPower * CarMove.DoubleNitroPower;
			lastK.value = nitroPower * CarMove.DoubleNitroPower;
			speedCurve.MoveKey(speedCurve.keys.Length-1,lastK);
		}

		// Coasting rate is 1.5 divided by maxSpeed in m/s (× 0.2778 converts km/h). For example,
		// 1.5 / 38.9 ≈ 0.0386 percent per second at maxSpeed 140.
		percentOfReduceSpeed = 1.5f / (maxSpeed * 0.2778f);
		if(canStop)
		{
			// A car that can stop has no floor on its percent.
			percentOfMinSpeed = 0;
			currentMinSpeed = 0.2778f;
		}
		else
		{
			percentOfMinSpeed = MathHelper.CurveBinarySearchForTime(speedCurve, MinSpeedConst, 100, 0.5f, maxSpeed * 0.2778f);
		}
		// Steering slowdown rate, e.g. 2 / 38.9 ≈ 0.051 percent per second at full steer.
		percentOfTurnningReduceSpeed = 2 / (maxSpeed * 0.2778f);

		Impact = GetComponent<ImpactMomentum>();
		
		if (GearsData.Length > 0)
		{
			// The last gear's top follows maxSpeed, so its RPM ramp ends at top speed.
			GearsData[GearsData.Length - 1].maxSpeed = maxSpeed;
			MaxSpeedWithNitro = speedCurve.Evaluate(nitroPower * CarMove.DoubleNitroPower) * maxSpeed;
		}

		GearsSpeedTree = new IntervalTree<int, float>();
		if (GearsData.Length == 0)
        {
			//create 3 gears if there isnt any
            GearsData = new GearData[3];
            GearsData[0] = new GearData();
            GearsData[0].minSpeed = -1;
            GearsData[0].maxSpeed = 40;

            GearsData[1] = new GearData();
            GearsData[1].minSpeed = 20;
            GearsData[1].maxSpeed = 90;

            GearsData[2] = new GearData();
            GearsData[2].minSpeed = 50;
            GearsData[2].maxSpeed = 150;
        }
		
		
		// Gears are added in index order, which UpdateGearData relies on when it reads Intervals
		// by gear number. The first gear starts at -1 and the last extends to ten times its max,
		// so stopped and nitro speeds still map to a gear. Neighbouring ranges may overlap.
		for(int i = 0;i<GearsData.Length;i++)
		{
			if (i == 0)
			{
				//the first gear 
				GearsSpeedTree.AddInterval(-1, GearsData[i].maxSpeed, i);
			}
			else if (i == GearsData.Length - 1)
			{
				//the last gear 
				GearsSpeedTree.AddInterval(GearsData[i].minSpeed, GearsData[i].maxSpeed * 10, i);
			}
			else
			{
				GearsSpeedTree.AddInterval(GearsData[i].minSpeed, GearsData[i].maxSpeed, i);
			}
		}


		//Initialize SpeedTreeBased on speedCurve
        float maxPercent = speedCurve.keys[speedCurve.keys.Length - 1].time;
		// Splits the curve's time range into 100 slices; an end time of 1.44 gives a step of
		// 0.0144. Each slice becomes a km/h interval carrying its percent range.
		int NumberOfMinMaxes = 100;
		float step = maxPercent / NumberOfMinMaxes;
		speedTree = new IntervalTree<CarMove.MinMax, float>();
		for (int i = 0; i < NumberOfMinMaxes; i++)
        {
			float curveMinSpeed = speedCurve.Evaluate(i * step);
			float curveMaxSpeed = speedCurve.Evaluate((i + 1) * step);

			CarMove.MinMax minMax = new CarMove.MinMax()
            {
				minPercent = i * step,
				maxPercent = (i + 1) * step,
				minSpeed = curveMinSpeed * maxSpeed,
				maxSpeed = curveMaxSpeed * maxSpeed
            };

			// The first slice reaches down to -10 km/h and the last reaches 10 km/h past the end,
			// so speeds at or just beyond the ends still find a slice.
			if (i == 0)
			{
				speedTree.AddInterval(-10, curveMaxSpeed * maxSpeed, minMax);
			}
			else if (i == NumberOfMinMaxes - 1)
			{
				speedTree.AddInterval(curveMinSpeed * maxSpeed, curveMaxSpeed * maxSpeed + 10, minMax);
			}
			else
			{
				speedTree.AddInterval(curveMinSpeed * maxSpeed, curveMaxSpeed * maxSpeed, minMax);
			}
        }
		speedTree.Build();
	}
	
	void Start()
	{
		myTransfom      = transform;
		myRigidbody     = GetComponent<Rigidbody>();
		if ((bool)myRigidbody)
		{
			myRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		}
	}

	void OnEnable()
	{
		// Reset here so the first FixedUpdate after enabling doesn't measure a position jump as
		// speed.
		lastPosition = transform.position;
	}
	void OnDisable()
	{
		if(myRigidbody!=null)
		{
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.Sleep();
		}
	}
	void FixedUpdate()
	{
		// Measured speed comes from the position change per step, not from Rigidbody.velocity, so
		// it includes impacts and collisions. It feeds FakeSpeedInKm and gear selection.
		myVelocityWithoutSPEED_CONSTANT = MathHelper.AbsVector(myRigidbody.position - lastPosition) / Time.fixedDeltaTime;
		//just to make sure
		myVelocityWithoutSPEED_CONSTANT /= SPEED_CONSTANT;
		lastPosition = myRigidbody.position;
		
		if (Crashed)
		{
            accelerating = false;
			braking = true;
			nitroInUse = false;

			// A crashed car decays toward rest by 0.02 × 40 × 0.05 = 4% of its velocity per step
			// at a 0.02 s step with default values. Steering is zeroed and no curve speed is
			// written.
			myRigidbody.velocity = Vector3.Lerp(myRigidbody.velocity, Vector3.zero, Time.fixedDeltaTime * BrakeReduceSpeed * 0.5f * 0.1f);
			m_Steer = 0; 
			UpdateGearData();
            return;
        }

		// Lateral velocity eases toward Steer × roadWhith (steer 0.5 gives 6) by fixedDeltaTime ×
		// steerSpeed of the gap per step.
		newVelocity.x = Mathf.Lerp(newVelocity.x, Steer * roadWhith, Time.fixedDeltaTime * steerSpeed);

		if(braking && currentPercentOfSpeed > percentOfMinSpeed)
		{
			// Braking works in speed, not percent. It removes BrakeReduceSpeed × dt km/h (40 ×
			// 0.02 = 0.8 at a 0.02 s step) from the curve speed, then converts back through the
			// speed tree slice, so braking feels the same across the curve.
			float newSpeedValue = speedCurve.Evaluate(currentPercentOfSpeed) * maxSpeed - BrakeReduceSpeed * Time.fixedDeltaTime;
			IList<Interval<MinMax, float>> intervals = speedTree.GetIntervals(Mathf.Clamp(newSpeedValue, 0, MaxSpeedWithNitro));
			if (intervals.Count > 0)
			{
				MinMax minMax = intervals[0].Data;
				currentPercentOfSpeed = Mathf.Max(MathHelper.ToNewRange(newSpeedValue, minMax.minSpeed, minMax.maxSpeed, minMax.minPercent, minMax.maxPercent), percentOfMinSpeed);
			}
			else
			{
				//if the speed increases type MinMax range use the normal way
				currentPercentOfSpeed = Mathf.Max(percentOfMinSpeed, currentPercentOfSpeed - percentOfReduceSpeed);
			}
			nitroInUse = false;
		}
		else if(!IsChangingGear)
		{
			// Below the min speed percent the car accelerates even without throttle. While a gear
			// change is counting down, neither acceleration nor coasting applies.
			if(accelerating ||  currentPercentOfSpeed<percentOfMinSpeed)
			{
				if(nitroInUse && nitroVolume>0)
				{
					// Dividing the lerp factor by the distance to the target makes the step
					// constant. The percent rises by nitroPower × multiplier × 1.1 / acceleration
					// per second, e.g. 1.2 × 1.1 / 3.5 ≈ 0.377, until the factor reaches 1 and it
					// lands on the target.
					currentPercentOfSpeed = Mathf.Lerp(currentPercentOfSpeed, nitroPower*doubleNitroMultiplayer, 
						Time.fixedDeltaTime*(1/acceleration)*nitroPower*doubleNitroMultiplayer * doubleNitroAccelertorMultiplayer/Mathf.Abs(nitroPower*doubleNitroMultiplayer - currentPercentOfSpeed));
					// Double nitro also burns volume faster by its multiplier.
					nitroVolume -= nitroUnitUsePerSec*doubleNitroMultiplayer*Time.fixedDeltaTime;
					if(nitroVolume<0)
					{
						//User sames out of nitro
						nitroVolume=0;
						if(OnNitroEnd!=null)
						{
							OnNitroEnd();
						}
					}
				}
				else
				{
					//if user presses Nitro when he has no nitroVolume left
					nitroInUse = false;
					// Same constant-rate lerp toward 1: with acceleration 3.5 the percent climbs
					// about 0.286 per second. If nitro left the percent above 1, the same lerp
					// brings it back down to 1.
					currentPercentOfSpeed = Mathf.Lerp(currentPercentOfSpeed, 1,
						Time.fixedDeltaTime*(1/acceleration)/Mathf.Abs(1-currentPercentOfSpeed));
				}
			}
			else
			{
				// Coasting lowers the percent by percentOfReduceSpeed per second, but never under
				// the floor.
				currentPercentOfSpeed = Mathf.Clamp(currentPercentOfSpeed - percentOfReduceSpeed * Time.fixedDeltaTime, percentOfMinSpeed, float.PositiveInfinity);
				nitroInUse = false;
			}
		}
		else
		{
			// The countdown starts at 1, so a gear change lasts GearChangingTime seconds (0.1 by
			// default).
			GearChangingTimeCountdown -= Time.deltaTime * (1 / GearChangingTime);
		}

		UpdateGearData();

		// Steering costs speed every step in proportion to |Steer|, still bounded below by the
		// floor.
		currentPercentOfSpeed = Mathf.Clamp(currentPercentOfSpeed - Mathf.Abs(Steer) * percentOfTurnningReduceSpeed * Time.fixedDeltaTime, percentOfMinSpeed, 1000000);

		// Curve output × maxSpeed is km/h, and × 0.2778 converts it to m/s.
		newVelocity.z = speedCurve.Evaluate(currentPercentOfSpeed) * maxSpeed * 0.2778f;

		//The * SPEED_CONSTANT is because rigidbody.velocity is only a inagianry value and in reality its self the speed/speedAfterDistance of a specific period of time
		//When we use velocity.z to detect the real speed in km/h we have to devide that value by SPEED_CONSTANT
		myRigidbody.velocity = new Vector3(newVelocity.x, 0, newVelocity.z * SPEED_CONSTANT);
        if (Impact != null && Impact.Momentum.sqrMagnitude > 0)
        {
			// Impact momentum is added on top of the curve speed, so it never changes
			// currentPercentOfSpeed.
			myRigidbody.velocity += Impact.Momentum;
		}

		if (!nitroInUse)
		{
			// Refilling starts only once nitro is off, and double nitro is reset at that point.
			// Using nitro stops any refill in progress.
			if(!FillingNitroUp && nitroVolume< 1)
			{
				doubleNitroMultiplayer = 1;
				StartCoroutine("NitroFillUp");
			}
		}
		else if(FillingNitroUp)
		{
			StopCoroutine("NitroFillUp");
			FillingNitroUp = false;
		}
	}
	/// <summary>
	/// Reduce car speed manualy
	/// </summary>
	/// <param name="speed"></param>
	public void LimitSpeed(float speed)
	{
		// Converts the km/h limit to a percent through the speed tree slice that contains it. It
		// then only lowers the current percent, never raises it.
		Interval<CarMove.MinMax, float> interval = speedTree.GetIntervals(Mathf.Clamp(speed, 0f, MaxSpeedWithNitro))[0];
		float clampedValue = MathHelper.ToNewRange(speed, interval.Data.minSpeed, interval.Data.maxSpeed, interval.Data.minPercent, interval.Data.maxPercent);
		if (currentPercentOfSpeed > clampedValue)
		{
			currentPercentOfSpeed = clampedValue;
		}
	}
	/// <summary>
	/// Same countdown step that FixedUpdate runs during a gear change, for callers that tick it
	/// themselves.
	/// </summary>
	public void UpdateGearGhangeTime()
	{
		if (IsChangingGear)
		{
			GearChangingTimeCountdown -= Time.deltaTime * (1 / GearChangingTime);
		}
	}
	public void Crash()
	{
        Crashed = true;
        newVelocity = Vector3.zero;
        // The crash material and drag let physics slow the car. Y rotation is left free so it can
        // spin, while X/Z rotation and height stay locked.
        GetComponent<Collider>().material = crachPhysicMaterial;
        myRigidbody.drag = 2;
        myRigidbody.angularDrag = 4;
        myRigidbody.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionY;
		currentMinSpeed = 0; //Stop Car if busted :-)
    }
	const float MinSpeedConst = 8.334f;
	const float MinSpeedConstInKm = 30;
	public void UnCrash()
	{
		// UnCrash can run through Restart before Unity calls Start, so the references are fetched
		// here if they are missing.
		if (myTransfom == null) Start();
        myTransfom.rotation = Quaternion.identity;
		currentPercentOfSpeed = 0;
        Crashed = false;
        GetComponent<Collider>().material = defaultPhysicMaterial;
        myRigidbody.drag = 0;
        myRigidbody.angularDrag = 0;
        // Restores the Y rotation lock that Crash removed.
        myRigidbody.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionY;
        currentMinSpeed = MinSpeedConst;

        braking = false;
        accelerating = false;
        nitroInUse = false;
    }
	public  void UseDoubleNitroPower()
	{
		doubleNitroMultiplayer = DoubleNitroPower;
	}

	public void SetRealVelocity(float zVelocity)
	{
		// Takes a rigidbody-scale z speed and divides it by SPEED_CONSTANT to match FixedUpdate's
		// measurement. The next FixedUpdate overwrites it.
		myVelocityWithoutSPEED_CONSTANT.z = zVelocity / SPEED_CONSTANT;
		UpdateGearData();
	}

	/// <summary>
	/// Waits 0.5 s, then fills at 1/nitroTimeTakeToFull per second, so empty to full takes 20 s by
	/// default. FillingNitroUp stops FixedUpdate from starting a second copy.
	/// </summary>
	IEnumerator NitroFillUp()
	{
		FillingNitroUp = true;
		yield return new WaitForSeconds (0.5f);
		while(nitroVolume<1)
		{
			if(nitroVolume>=1)
			{
				break;
			}
			nitroVolume=	Mathf.MoveTowards(nitroVolume, 1, 1/nitroTimeTakeToFull * Time.deltaTime);
			yield return null;
		}
		yield return null;
		nitroVolume = 1;
		FillingNitroUp = false;
	}
	
    /// <summary>
    /// One slice of speedCurve: a percent range and its km/h range, used to interpolate from speed
    /// back to percent.
    /// </summary>
    struct MinMax
    {
		public float minPercent;
        public float maxPercent;
        public float minSpeed;
        public float maxSpeed;
    }
	
	
	void UpdateGearData()
	{
		// The current gear is kept while the measured km/h is strictly inside its range. Only
		// outside it is the lowest-index gear containing the speed chosen. With the default gears,
		// speeding up switches from 0 to 1 at 40 km/h, but slowing down stays in gear 1 until 20
		// km/h.
		lastGearIndex = m_GearInfo.currentGearIndex;
		Interval<int, float> lastGear = GearsSpeedTree.Intervals[lastGearIndex];
		if (!(FakeSpeedInKm < lastGear.End && FakeSpeedInKm > lastGear.Start))
		{
			m_GearInfo.currentGearIndex = GearsData.Length;
			foreach (Interval<int, float> item in GearsSpeedTree.GetIntervals(FakeSpeedInKm))
			{
				m_GearInfo.currentGearIndex = Mathf.Min(item.Data, m_GearInfo.currentGearIndex);
			}
		}

		// The last gear's percent runs from MinRpm to 0.8 across its range. The stretch from its
		// max up to MaxSpeedWithNitro adds up to NitroRpmPercent (0.2) on top.
		if (m_GearInfo.currentGearIndex == GearsData.Length - 1)
		{
			//The last gear 
			m_GearInfo.CurrentGearPercent =
				MathHelper.ToNewRange(FakeSpeedInKm, GearsData[m_GearInfo.currentGearIndex].minSpeed, GearsData[m_GearInfo.currentGearIndex].maxSpeed, GearsData[m_GearInfo.currentGearIndex].MinRpm, 0.8f) +
					MathHelper.ToNewRange(FakeSpeedInKm, GearsData[m_GearInfo.currentGearIndex].maxSpeed, MaxSpeedWithNitro, 0, NitroRpmPercent);
		}
		else
		{
			// Other gears start their RPM ramp no lower than 25 km/h and reach 1 at the gear's
			// max.
			m_GearInfo.CurrentGearPercent =
				MathHelper.ToNewRange(FakeSpeedInKm, Mathf.Max(GearsData[m_GearInfo.currentGearIndex].minSpeed, 25), GearsData[m_GearInfo.currentGearIndex].maxSpeed, GearsData[m_GearInfo.currentGearIndex].MinRpm, 1);
		}
		if (lastGearIndex != m_GearInfo.currentGearIndex)
		{
			// Starts the gear-change pause that FixedUpdate and UpdateGearGhangeTime count down.
			GearChangingTimeCountdown = 1;
		}
	}


    #region Calculating and giving the player stats
    /// <summary>
    /// It returns the real velocity of this car in rigidbody designed with nitro
    /// </summary>
    public float FakeSpeedInKm
    {
        get
        {
            // Measured z speed in m/s × 3.6 gives km/h.
            return myVelocityWithoutSPEED_CONSTANT.z *3.6f;
        }
    }

    /// <summary>
    /// it returns the velocity of the car in rigidbody
    /// </summary>
    public float RealVelocity
    {
        get
        {
            return myVelocityWithoutSPEED_CONSTANT.z * SPEED_CONSTANT;
        }
    }

    /// <summary>
    /// Returns the velocity in km/h
    /// </summary>
    public float RealVelocityInKm
    {
        get
        {
            return  speedCurve.Evaluate(currentPercentOfSpeed) * maxSpeed * SPEED_CONSTANT;
        }
    }

	public float CurrentPercentOfSpeed
	{
		get
		{
			return currentPercentOfSpeed;
		}
		set
		{
			// Clamped to 0..1, so this setter can't place the car in the nitro range above 1.
			currentPercentOfSpeed = Mathf.Clamp01(value);
		}
	}
    #endregion
	
	
	
	/// <summary>
	/// Steering of the car
	/// </summary>
    public float Steer
    {
        get
        {
            return m_Steer;
        }
        set
        {
            // Steer writes are ignored until Start has fetched the rigidbody.
            if (myRigidbody == null)
                return;

            value = Mathf.Clamp(value, -1, 1);

            float minSpeed = CurrentMinSpeed;
            float maxSpeed = this.maxSpeed;
            // Steering strength scales with speed: t = (velocity.z − min)/(max − min), clamped,
            // raised to SteerPower, then mapped to MinSteerValue..1. For example, z 20, min 8.334
            // and max 140 give t ≈ 0.089, then ^0.2 ≈ 0.62, for a factor ≈ 0.92.
            float scaledFOV = (myRigidbody.velocity.z - minSpeed) / (maxSpeed - minSpeed);
            scaledFOV = Mathf.Clamp01(scaledFOV);
            scaledFOV = Mathf.Pow(scaledFOV, SteerPower);
            scaledFOV = Mathf.Lerp(MinSteerValue, 1, scaledFOV);
            value *= scaledFOV;

            m_Steer = value;
        }
    }
    public CarGearInfo GearInfo
    {
        get
        {
            return m_GearInfo;
        }
    }
    //in opposite lane location
    public bool InOppositLine {
		get {
			// Negative x counts as the opposite lane only when the traffic layout has opposite
			// lanes.
			return TrafficManager.Instance.HasOppositLines && myTransfom.position.x < -0.3f;
		}
	}

    float m_Steer;

    [Header("Steer values")]
    public float MinSteerValue = 0.8f;
    public float SteerPower = 0.2f;
 }
