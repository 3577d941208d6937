/*
 * Drives a computer opponent car across four lanes each frame. After FindDistanceToFront it marks
 * lanes blocked right beside the car, scales the free distance a lane must offer by current speed,
 * and picks the best-scoring reachable lane. It then steers, accelerates or brakes toward that
 * lane and switches nitro on or off. The order in Update matters: RefineTargetIndex reads
 * MinDistLines after RefineMinDistLines overwrote blocked lanes, and reads
 * MinimumDistForChangeLine after UpdateMinDistToChangeLine set it.
 */
using UnityEngine;

public sealed class OpponentAI : DozdMoveMentAI
{
	Transform playerTransform;
	float BaseMinDistToChangeLine;
	bool shouldUseNitro;

	protected override void Start ()
	{
		Target = null;
		base.Start ();
		playerTransform = GameManager.Instance.RealtimeNetworkState.OwnCar.transform;
		Target = null;
		gameObject.layer = LayerMask.NameToLayer ("Default");
		mask = (1 << LayerMask.NameToLayer ("Traffic"));
		// The inspector value is saved here, because UpdateMinDistToChangeLine overwrites
		// MinimumDistForChangeLine every frame.
		BaseMinDistToChangeLine = MinimumDistForChangeLine;
	}

	protected override void Update ()
	{   
		FindDistanceToFront();
		RefineMinDistLines();
		UpdateMinDistToChangeLine();
		RefineTargetIndex();

		MoveToBestLine();
		ManageNitro();
	}

	protected override void MoveToBestLine ()
	{
		float newSteer = Mathf.Clamp(DozdMoveMentAI.LinesX[LineIndex] - transform.position.x,-1f,1f);
		// A sign flip means the target lies on the other side, so steering restarts from zero
		// instead of easing back through the old direction.
		if(newSteer * controller.Steer < 0)
		{
			controller.Steer = 0f;
		}

		bool LineChangable = CanChangeLine(newSteer, true);

		// Steer moves toward newSteer by at most 2 units per second.
		float AbsoluteSmoothedSteer = Mathf.MoveTowards(controller.Steer,newSteer,2*Time.deltaTime);

		// With room ahead, the car steers and accelerates when the change is allowed, and
		// otherwise holds straight with neither brake nor throttle. When too close, it brakes and
		// steers only if the change is allowed.
		if(CurDistToFront > MinDistToFrontCar)
		{
			controller.Steer = AbsoluteSmoothedSteer;
			if(LineChangable)
			{	
				Acclerate ();
			}
			else
			{	
				controller.Steer = 0;
				NorBrackeNorAcc ();
			}
		}
		else
		{
			Brake ();
			
			controller.Steer = LineChangable ? AbsoluteSmoothedSteer : 0;
		}
	}
	
	void RefineTargetIndex()
	{
		int myIndex = GetLine(transform.position.x);
		LineIndex = myIndex;
		
		int i = LineIndex;
		
		int dir = -1;

		float Score = MinDistLines[LineIndex];

		// Scans left and then right from the current lane, stopping at the first lane under the
		// threshold, since the car can't pass through it. A lane's score is its distance minus
		// ChangeLineWeight per lane crossed: with weight 10, a current lane at 50 and a neighbour
		// at 70, the neighbour scores 60 and wins.
		while(i + dir >=0 )
		{
			i+= dir;
			if(MinDistLines[i] < MinimumDistForChangeLine)
			{
				break;	
			}

			float score = MinDistLines[i] - (Mathf.Abs(i-myIndex))*ChangeLineWeight;
			if(score > Score)
			{
				LineIndex = i;
				Score = score;
			}
		}
		
		i = myIndex;
		dir = 1;
		
		while(i + dir < 4 )
		{
			i+= dir; 
			if(MinDistLines[i] < MinimumDistForChangeLine)
			{
				break;	
			}
			
			float score = MinDistLines[i] - (Mathf.Abs(i-myIndex))*ChangeLineWeight;
			if(score > Score)
			{
				LineIndex = i;
				Score = score;
			}
		}
	}

	void RefineMinDistLines()
	{
		for(int i=0; i < 4; i++)
		{
			Vector3 pos = new Vector3(DozdMoveMentAI.LinesX[i],0.7f,transform.position.z);
			// A 0.2-radius sphere at the lane centre and the car's z finds traffic alongside the
			// car. Such a lane gets -100, which stops the scan whenever the threshold is above
			// -100.
			if (Physics.CheckSphere(pos,0.2f,mask,QueryTriggerInteraction.Ignore))
			{
				MinDistLines[i] = -100;
			}
		}
	}

	void ManageNitro()
	{
		// Nitro turns on only with over 0.7 volume, near-zero steer and no collider in the target
		// lane. It stays on until one of these fails or the volume drops under 0.01; the gap
		// between the two volume thresholds stops it from flickering.
		if(!shouldUseNitro)
		{
			controller.nitroInUse = false;
			if(controller.nitroVolume > 0.7f && Mathf.Abs(controller.Steer) < 0.05f && collidersInLines[LineIndex] == null)
			{	
				shouldUseNitro = true;
			}
		} 
		else
		{
			controller.nitroInUse = true;
			
			if(collidersInLines[LineIndex] != null || Mathf.Abs(controller.Steer) > 0.05f || controller.nitroVolume < 0.01f)
			{
				shouldUseNitro = false;
			}
		}
	}

	void UpdateMinDistToChangeLine()
	{
		// At 50 km/h the threshold is half of BaseMinDistToChangeLine, at 100 km/h or more it is
		// the full base, and at a standstill it is zero.
		MinimumDistForChangeLine = Mathf.Lerp(0,BaseMinDistToChangeLine,Mathf.Clamp01(controller.FakeSpeedInKm/100f));
	}
}
