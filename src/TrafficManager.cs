using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pools traffic cars and places them on the four lanes inside areas queued through PlaceCars,
/// handling at most one area at a time.
/// </summary>
public class TrafficManager : MonoBehaviour {
	#region singleton
	public static TrafficManager Instance{get;private set;}
	void Awake()
	{
		// Only the first instance becomes Instance; later ones stay alive but are never reached
		// through it.
		if(Instance==null){
			Instance=this;
		}
		else{
			Debug.LogWarning("There are two or more TrafficManager in this scene. plz add only one");
		}
	}
	#endregion
	#region publicVariables
	/// <summary>
	/// Handlers start as empty lambdas so they can be invoked without null checks.
	/// </summary>
	public System.Action OnTrafficPositioningStart=()=>{};
	public System.Action<int,Vector3,float> OnTrafficPositioned=(a,b,c)=>{};
	public System.Action OnTrafficPositioningEnd=()=>{};
	public BoxCollider BannedArea;
	/// <summary>
	/// if there is any opposit lines, its true(used for randomSign of traffic speed)
	/// </summary>
	[HideInInspector]
	public bool HasOppositLines;
	
	public int numberOfCarsPerTracks=3;
	public int numberOfCarsInPool=200;
	public TrafficObj[] trafficObjects;
	[Serializable]
	public class TrafficObj
	{
		[Flags]
		public enum PlaceType
        {
			Beach=1,
			Forest=2,
			Dirt=4,
			City=8,
			/// <summary>
			/// All is the four environment bits combined: 1|2|4|8 = 15.
			/// </summary>
			All=0xf,
        }
		

		public static implicit operator GameObject(TrafficObj obj)
        {
			return obj.Prefab;

        }

		public GameObject Prefab;
		public bool IsBig;
		public PlaceType place=PlaceType.All;
    }
	#endregion
	List<int> CarsToPlace=new List<int>();
	List<int> PlacedCars=new List<int>();
	#region privateVariables
	GameObject[] trafficList;
	/// <summary>
	/// They should be in order
	/// x coordinate of lines
	/// </summary>
	public static float[] LinesX = new float[] { -5.8f, -1.7f, 1.7f, 5.8f };
	#endregion

	Queue<Bounds> trafficPlacementJobs=new Queue<Bounds>();
	List<int> AvailableLineIndexes;
	LineStatue[] Lines;
	Transform CamTransform;
	private bool OnlineGaming;
	void Start()
	{
		OnlineGaming=GameManager.Instance.gameMode==GameMode.RealtimeNetwork;
		bool NonBigVehicle=GameManager.Instance.gameMode==GameMode.Career;
		CamTransform=Camera.main.transform;
		AvailableLineIndexes=new List<int>{0,1,2,3};
		Lines=new LineStatue[4];
		HasOppositLines=GameManager.Instance.IsTowWayGame;
		//if RealTuimeGameM, RandomSeed of two players must be same, For traffic
		if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork) {
			// Seeded before the pool is built so both players draw the same random sequence for
			// placement.
			UnityEngine.Random.seed = GameManager.Instance.RealtimeNetworkState.RandomSeed;
		}
		// intOffset counts skipped prefabs, and the loop bound grows with it, so the pool still
		// ends with numberOfCarsInPool contiguous cars. At least one prefab must pass the filter,
		// or the loop does not end.
		int intOffset = 0;
		trafficList = new GameObject[numberOfCarsInPool];
		for (int i = 0; i < numberOfCarsInPool+intOffset; i++)
        {
			// Big vehicles only in Career; the prefab's place flags must contain the current
			// environment bit, e.g. environment index 2 needs Dirt (4).
			if((!NonBigVehicle && trafficObjects[i%trafficObjects.Length].IsBig)||((trafficObjects[i % trafficObjects.Length].place
				& (TrafficObj.PlaceType)(1<<SeamlessTrackCreator.Instance.currentEnvironmentIndex))==0))
            {
				intOffset++;
				continue;
            }
			// Spawned far off and spread apart, -(300+i*20) on every axis, so idle pool cars don't
			// touch.
			trafficList[i-intOffset]=(GameObject)Instantiate(trafficObjects[i%trafficObjects.Length], Vector3.one*-(300+(i*20)),Quaternion.Euler(0,30,0));
			trafficList[i-intOffset].GetComponent<TrafficAI>().IndexInManager=i-intOffset;
			if(OnlineGaming){
				trafficList[i-intOffset].GetComponent<TrafficAI>().MakeInresponsive();
				//Destroy bliking lights
				Destroy(trafficList[i-intOffset].GetComponent<BlinkVisual>());
			}

			CarsToPlace.Add(i-intOffset);
		}
		StartCoroutine(MakingCarsRoutine());

	}
    #region placing

    /// <summary>
    /// Start to make cars around bounds
    /// </summary>
    /// <param name="area"></param>
    public void PlaceCars(Bounds area)
    {
	
		trafficPlacementJobs.Enqueue(area);
    }

	/// <summary>
	/// Place cars at a bound
	/// </summary>
	/// <param name="Area"></param>
	/// <returns></returns>
	IEnumerator MakeCar(Bounds area)
	{
		// Takes up to numberOfCarsPerTracks from the front of the free list; they count as placed
		// even if skipped below.
		var ReservedCars=CarsToPlace.GetRange(0, Mathf.Min(CarsToPlace.Count,numberOfCarsPerTracks));
		PlacedCars.AddRange(ReservedCars);
		CarsToPlace.RemoveRange(0, Mathf.Min(CarsToPlace.Count,numberOfCarsPerTracks));
		ResetPositionParamteres(area);
		yield return null;
		OnTrafficPositioningStart();
		for(int i=0;i<ReservedCars.Count;i++)
        {
			// Visible cars are left where they are so the player never sees one jump.
			if(trafficList[ReservedCars[i]].GetComponent<MessageOnVisible>().IsVisible){
				continue;
			}
			trafficList[ReservedCars[i]].transform.rotation=Quaternion.identity;
		
			trafficList[ReservedCars[i]].transform.position=FindEmptyPlace(trafficList[ReservedCars[i]].GetComponentInChildren<Collider>().bounds);
			// In two-way games cars on the left lanes (x<0) face backward.
			if(HasOppositLines){
				if(trafficList[ReservedCars[i]].GetComponent<Rigidbody>().position.x<0)
            	{
                	trafficList[ReservedCars[i]].transform.rotation = Quaternion.Euler(0, 180, 0);
            	}
			}
			var carAi=trafficList[ReservedCars[i]].GetComponent<TrafficAI>();
			// Awake is called by hand to reinitialise a reused pooled car.
			carAi.Awake();
			carAi.enabled=true;
			OnTrafficPositioned(ReservedCars[i],trafficList[ReservedCars[i]].transform.position,carAi.Speed);
		}
		OnTrafficPositioningEnd();

	}
    IEnumerator MakingCarsRoutine()
    {
        while (true)
        {
			// Only one area is dequeued per pass; the next waits until MakeCar has finished.
			if(trafficPlacementJobs.Count>0){
				Bounds area=trafficPlacementJobs.Dequeue();
				FindCarsToPlace();
				yield return StartCoroutine(MakeCar(area));
			}
            yield return null;
        }
    }
	#endregion
	/// <summary>
	/// Applies a placement given from outside, following the same steps as MakeCar but with a
	/// supplied speed.
	/// </summary>
	public void SetCarState(Vector3 pos,int trafficListIndex,float speed)
    {
		trafficList[trafficListIndex].transform.rotation=Quaternion.identity;
		trafficList[trafficListIndex].transform.position=pos;
		if(HasOppositLines){
			if(trafficList[trafficListIndex].GetComponent<Rigidbody>().position.x<0)
			{
				trafficList[trafficListIndex].transform.rotation = Quaternion.Euler(0, 180, 0);
			}
		}
		var carAi=trafficList[trafficListIndex].GetComponent<TrafficAI>();
		PlacedCars.Add(trafficListIndex);
		CarsToPlace.Remove(trafficListIndex);
		carAi.Awake();
		carAi.enabled=true;
		// Assigned after Awake and enabling, so the given speed is the one that stays.
		carAi.Speed=speed;
    }
	/// <summary>
	/// disable a traffic. for OnTriggerEnter func
	/// </summary>
	/// <param name="index"></param>
	public void DisableTraffic(int index)
	{
		trafficList[index].GetComponent<TrafficAI>().RemoveAnyway();
	}
	public GameObject GetTrafficByIndex(int index)
    {
		return trafficList[index];
    }

    /// <summary>
    /// find placed cars which are back of main car, and make it ready for placing again
    /// </summary>
    void FindCarsToPlace()
	{
		// After RemoveAt, i-- keeps the index on the element that shifted into place.
		for(int i=0;i<PlacedCars.Count;i++)
        {
			// Online, cars are recycled once no longer visible instead of once behind the camera.
			if(GameManager.Instance.gameMode == GameMode.RealtimeNetwork){
				if(!trafficList[PlacedCars[i]].GetComponent<ComponentControllerOnVisible>().IsVisible){
					CarsToPlace.Add(PlacedCars[i]);
					PlacedCars.RemoveAt(i);
					i--;
				}
			}
			else if(trafficList[PlacedCars[i]].transform.position.z<CamTransform.position.z)
			{
				CarsToPlace.Add(PlacedCars[i]);
				PlacedCars.RemoveAt(i);
				i--;
			}
        }
	}

	void ResetPositionParamteres(Bounds Area)
	{
		AvailableLineIndexes.Clear();
		AvailableLineIndexes.Capacity=4;
		AvailableLineIndexes.Add(0);
		AvailableLineIndexes.Add(1);
		AvailableLineIndexes.Add(2);
		AvailableLineIndexes.Add(3);
        for (int i = 0; i < Lines.Length; i++)
        {

			if(Lines[i]==null){
				Lines[i]=new LineStatue();
			}
			// Lane start is clipped to the end of BannedArea so no car lands inside it.
			Lines[i].Reset(Mathf.Max(Area.min.z,BannedArea.bounds.max.z), Area.max.z);
        }
	}

	/// <summary>
	/// find an empty position on a random available line for a traffic with _size_
	/// </summary>
	/// <param name="size"></param>
	/// <returns></returns>
	Vector3 FindEmptyPlace(Bounds size)
	{
		// With every lane full, the car is parked 100 units up and 10 to 100 units back.
		if(AvailableLineIndexes.Count==0){
			Debug.LogError("Too many cars to be placed");
			return Vector3.up*100-Vector3.forward*UnityEngine.Random.Range(10f,100f);
		}
		Vector3 place;
		int lineIndex=AvailableLineIndexes[UnityEngine.Random.Range(0,AvailableLineIndexes.Count)];
		place.x=LinesX[lineIndex];
		place.y=0;
		place.z=Lines[lineIndex].GetFreeZ(size);
		if(Lines[lineIndex].IsFull){
			AvailableLineIndexes.Remove(lineIndex);
		}
		return place;
	}


	private struct Extent
	{
		/// <summary>
		/// A gap must be longer than 20 to hold any car.
		/// </summary>
		private const float MaxCarLenght = 20;
		public float MinZ;
		public float MaxZ;
		public bool IsValid { get { return MaxZ - MinZ > MaxCarLenght; } }
	}

	private class LineStatue
	{
		//valid extents are not necessarily equal to Extent Array Length,so we need this to know lenght
		private int filledExtents;
		/// <summary>
		/// A lane can be cut into at most 30 pieces; filledExtents is the index of the last one in
		/// use.
		/// </summary>
		private const int MaxExtentLenght = 30;
		private Extent[] extents;

		//if this line get stuck without enough space, it becomes true
		bool failedLastTime = false;

		public LineStatue()
		{
			extents = new Extent[MaxExtentLenght];
		}

		public void Reset(float MinZ, float MaxZ)
		{
			filledExtents = 0;
			extents[0] = new Extent() { MinZ = MinZ, MaxZ = MaxZ};
			failedLastTime = false;
		}
		/// <summary>
		/// it is returned true, when line does not have any empty extent
		/// </summary>
		public bool IsFull { get { return filledExtents == MaxExtentLenght || failedLastTime; } }

		/// <summary>
		/// returns a Z coordinate which is empty for traffic with _size_
		/// </summary>
		/// <param name="size"></param>
		/// <returns></returns>
		public float GetFreeZ(Bounds carBound)
		{
			// Range runs 0..filledExtents inclusive, because index filledExtents is in use.
			var EmptyExtents = Enumerable.Range(0, filledExtents + 1) //iterate in extents
						.Where(p => extents[p].IsValid); // valid extent is the one which satisfy minimum lenght(20)
			int ValidExtnetsCount = EmptyExtents.Count();
			//if there are not much valid extents, we are going to make this routine slower
			//so we need to determine when we can stop routin,
			//this if, check last time if we filled all valids, and we are going to make this one slower
			if(ValidExtnetsCount<3 && filledExtents>10){
				failedLastTime=true;
			}
			//choose a random valid extent
			int SelectedExtent = -1;
			try{
			// Integer Random.Range excludes its max, so passing the count lets any valid gap be
			// picked.
			SelectedExtent = EmptyExtents.ElementAt(UnityEngine.Random.Range(0,ValidExtnetsCount));
			}catch(ArgumentOutOfRangeException){
				Debug.LogError("Choosed out of RangeFor Traffic Positioning, Choosed:"+SelectedExtent+"  Count:"+ValidExtnetsCount);
			}

			//if there is no more valid extents, this traffic should go far choosed time TrafficRemover remove it
			float NewZ = -500;
			if (SelectedExtent != -1)
			{
				// Keeps the whole car inside the chosen gap.
				NewZ = UnityEngine.Random.Range(extents[SelectedExtent].MinZ + carBound.extents.z, extents[SelectedExtent].MaxZ - carBound.extents.z);
            }
            else
            {
				failedLastTime=true;
				return NewZ;
            }

			//cut the extent for two piece which one will be the new traffic
			filledExtents++;
			// Leaves 14 units clear on each side. Example: NewZ 100, half length 2 gives a new
			// piece [116, oldMax] and the old one becomes [oldMin, 84].
			extents[filledExtents].MinZ = NewZ+carBound.extents.z+14;
			extents[filledExtents].MaxZ = extents[SelectedExtent].MaxZ;
			extents[SelectedExtent].MaxZ = NewZ-carBound.extents.z-14;
			return NewZ;
		}
	}
}
