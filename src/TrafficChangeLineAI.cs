/*
 * Lets a traffic car now and then slide into a neighbouring lane, and turn back if that lane
 * becomes occupied. Two trigger listeners count non-player occupants and note the player in the
 * lanes on each side. A coroutine started when TrafficAI is enabled and the car is visible makes
 * repeated attempts through ChangeLineIfPossible, which picks a free side. Setting state carries
 * the side effects. Leaving Still adds the car to the static changingCars list, sets
 * TrafficAI.IsChangingLine, puts the target trigger on the Default layer and flashes the
 * indicator; returning to Still undoes these. FixedUpdate slides the car toward the target lane's
 * x and yaws it with its sideways velocity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrafficChangeLineAI : MonoBehaviour
{
	public TriggerListener RightListener;
	public TriggerListener LeftListener;

	/// <summary>
	/// Lane centre x values, with index 0 leftmost.
	/// </summary>
	public static float[] LinesX = new float[] { -5.8f, -1.7f, 1.7f, 5.8f };

	float velocity;
	bool Reversed;

	class LineInfo
	{
		public int occupiesCount;
		public bool ContainPlayer;
		/// <summary>
		/// Empty ignores the player while absEmpty also requires no player. Starting a change needs
		/// absEmpty; continuing one only checks Empty.
		/// </summary>
		public bool Empty{ get { return occupiesCount == 0;} }
		public bool absEmpty{ get { return occupiesCount == 0 && !ContainPlayer; } }
	}

	enum State
	{
		Still,
		GoingRight,
		GoingLeft
	}

	LineInfo RightLine = new LineInfo();
	LineInfo LeftLine = new LineInfo();

	/// <summary>
	/// Shared by every instance; it holds the cars currently changing lane.
	/// </summary>
	static List<TrafficChangeLineAI> changingCars = new List<TrafficChangeLineAI>();
	TrafficChangeLineAI.State _state;
	int TargetLineIndex = -1;
	int lastLineIndex = -1;
	/// <summary>
	/// Negative infinity, so MinTimeBetweenChanges does not hold back the first change.
	/// </summary>
	float DecisionTime = float.NegativeInfinity;

	TrafficChangeLineAI.State state
	{
		get
		{
			return _state;
		}
		set
		{
			// Returning on an unchanged value makes the side effects run once per transition.
			if (_state == value) 
			{ 
				return;
			}

			_state = value; 

			if (_state == State.Still) 
			{
				RemoveFromList();
				TargetLineIndex = -1;
				trafficAI.IsChangingLine = false;
				ResetTriggers();
				velocity = 0;
			} 
			else
			{
				AddToList ();
				trafficAI.IsChangingLine = true;

				DecisionTime = Time.time;

				const float seconds = 3;


				if (_state == State.GoingRight) {
					RightListener.gameObject.layer = LayerMask.NameToLayer ("Default");

					// Reversed cars face -z, so their right is world left and the opposite
					// indicator flashes.
					if (Reversed)
						flashLight.FlashLeft (seconds);
					else
						flashLight.FlashRight (seconds);
				} 
				else 
				{
					LeftListener.gameObject.layer = LayerMask.NameToLayer ("Default");

					if (Reversed)
						flashLight.FlashRight (seconds);
					else
						flashLight.FlashLeft (seconds);
				}
			}
		}
	}

	int CurrentLineIndex
	{
		get
		{
			// Picks the nearest lane centre: at x = 1.0 the distances are 6.8, 2.7, 0.7 and 4.8,
			// so index 2.
			int index = 0;
			for(int i = 1; i < LinesX.Length; i++)
			{
				if(Mathf.Abs(LinesX[i] - transform.position.x) < Mathf.Abs(LinesX[index] - transform.position.x))
				{
					index = i;
				}
			}

			return index;
		}
	}

	const float MinChangeTime = 10;
	const float MaxChangeTime = 20;
	IEnumerator TimeleyChangeLine ()
	{
		coroutineRunning = true;

		float t = Random.Range (MinChangeTime, MaxChangeTime);

		while (true) {
			// A yielded float resumes the coroutine on the next frame, so the check below runs
			// every frame.
			yield return t;

			// Only an idle car that is at least MinTimeBetweenChanges past its last decision, and
			// passes the random roll, tries a change.
			if (state == State.Still && Time.time > DecisionTime + MinTimeBetweenChanges && RandomHelper.Probability(0.005f)) {
				ChangeLineIfPossible ();
			}

			t = Random.Range (MinChangeTime, MaxChangeTime);
		}
	}

	const float MaxSideSpeed = 2;
	const float flashDuraton = 3f;
	const int MaxChangingCars = 1;
	const float LineChangeDelay = 0.5f;
	const float ChangeSpeed = 3f;
	const float MinTimeBetweenChanges = 10;
	const float MaxCarSize = 7;
	const float MaxRotationChangeY = 5;
	bool coroutineRunning;
	ComponentControllerOnVisible visiblityComp;
	TrafficAI trafficAI;
	TrafficFlasherLight flashLight;

	Vector3 LeftTriggerPos;
	Vector3 RightTriggerPos;
	void Awake()
	{
		// Listener callbacks pass true for the player, which sets a flag; any other object adjusts
		// the occupant count by one on enter and exit.
		RightListener.OnEnter = (bool player) => 
		{
			if (player)
			{
				RightLine.ContainPlayer = true;
			} 
			else
			{
				RightLine.occupiesCount++;
			}
		};

		RightListener.OnExit = (bool player) => 
		{
			if (player) 
			{
				RightLine.ContainPlayer = false;
			}
			else
			{
				RightLine.occupiesCount--;
			}		
		};

		LeftListener.OnEnter = (bool player) => 
		{
			if(player)
			{
				LeftLine.ContainPlayer = true;
			}
			else
			{
				LeftLine.occupiesCount++;
			}
		};

		LeftListener.OnExit = (bool player) => 
		{
			if (player) {
				LeftLine.ContainPlayer = false;
			} 
			else
			{
				LeftLine.occupiesCount--;
			}
		};
	}

	void Start ()
	{
		// Cars longer than MaxCarSize, and every car in realtime network games, get no lane
		// changes; the component removes itself.
		if (GetComponent<Collider>().bounds.size.z > MaxCarSize || GameManager.Instance.gameMode == GameMode.RealtimeNetwork) 
		{
			Destroy(this);
			return;
		}

		RefreshReverse ();

		trafficAI = GetComponent<TrafficAI>();
		trafficAI.OnEnableEvent += OnAIEnabled;
		trafficAI.OnDisableEvent += OnAIDisabled;

		visiblityComp = GetComponent<ComponentControllerOnVisible> ();
		flashLight = GetComponent<TrafficFlasherLight> ();

		// Local trigger positions are kept so that ResetTriggers can put the triggers back after a
		// change moves them.
		LeftTriggerPos = LeftListener.transform.localPosition;
		RightTriggerPos = RightListener.transform.localPosition;

		OnAIEnabled ();
	}

	void FixedUpdate ()
	{
		if (state != State.Still) 
		{
			Vector3 pos = transform.position;

			float dif = float.PositiveInfinity;
			
			// Sideways movement waits LineChangeDelay after the decision, while the indicator
			// flashes.
			if (Time.time > DecisionTime + LineChangeDelay) 
			{
				// If the target lane gains a non-player occupant, sideways velocity eases to zero
				// and the car heads back to its last lane.
				bool TargetEmpty = (RightLine.Empty && state == State.GoingRight) || (LeftLine.Empty && state == State.GoingLeft);
				if (TargetEmpty)
				{

					float destX = LinesX [TargetLineIndex] - pos.x;

					dif = Mathf.Abs (destX);

					// The step is capped at MaxSideSpeed: a target 3.4 away becomes a desired
					// velocity of 2.
					if (dif > MaxSideSpeed)
						destX = destX / dif * MaxSideSpeed;

					// Velocity changes by at most ChangeSpeed per second.
					velocity = Mathf.MoveTowards (velocity, destX, ChangeSpeed * Time.deltaTime);

				} 
				else 
				{
					velocity = Mathf.MoveTowards(velocity, 0, ChangeSpeed * Time.deltaTime);
					GoBackToLastLine();
				}

				pos.x += velocity * Time.deltaTime;
				UpdateRotation();
			}

			if (state == State.GoingRight) 
			{
				// The target trigger is pinned to the target lane's x at the car's z plus its
				// original offset, so it keeps watching the destination while the car slides.
				RightListener.transform.position = new Vector3 (LinesX [TargetLineIndex], 0.5f, RightTriggerPos.z + pos.z);
			} 
			else
			{
				LeftListener.transform.position = new Vector3 (LinesX [TargetLineIndex], 0.5f, LeftTriggerPos.z + pos.z);
			}

			// dif stays infinite during the delay and while the lane is occupied, so the snap
			// happens only once the car is within 0.05 of the target.
			if (dif < 0.05f)
			{
				pos.x = LinesX [TargetLineIndex];
				state = State.Still;
				UpdateRotation();
			}

			transform.position = pos;
		}
	}
	
	void OnDestroy()
	{
		// Leaving the static list on destroy keeps the single slot from being held by a dead car;
		// the listener objects are destroyed with it.
		RemoveFromList();
		
		if (LeftListener != null) 
		{
			Destroy(LeftListener.gameObject);
		}
		if(RightListener != null)
		{
			Destroy(RightListener.gameObject);
		}
	}
	
	void OnAIEnabled ()
	{
		RefreshReverse ();

		if(RightListener != null)
		{
			RightListener.GetComponent<Collider>().enabled = true;
			LeftListener.GetComponent<Collider>().enabled = true;
		}

		// The change coroutine starts only when it isn't already running and the car is visible.
		if(!coroutineRunning && visiblityComp.IsVisible)
		{
			StartCoroutine(TimeleyChangeLine());
		}
	}
	
	void OnAIDisabled ()
	{
		state = State.Still;
		RemoveFromList();
		// Clearing coroutineRunning lets the next OnAIEnabled start the coroutine again.
		StopAllCoroutines();
		coroutineRunning = false;

		if(RightListener != null)
		{
			RightListener.GetComponent<Collider>().enabled = false;
			LeftListener.GetComponent<Collider>().enabled = false;
		}
	}
	
	void ChangeLineIfPossible()
	{
		// Across all cars at most MaxChangingCars, which is one, may change at once, and only
		// while visible.
		if(changingCars.Count >= MaxChangingCars || !visiblityComp.IsVisible)
		{
			return;
		}

		if(CanChangeLineToRight())
		{
			
			if(CanChangeLineToLeft())
			{
				// With both sides free, a coin flip picks the direction.
				if(RandomHelper.RandomBool())
				{
					int lineIndex = CurrentLineIndex;
					TargetLineIndex = lineIndex + 1;
					lastLineIndex = lineIndex;
					state = State.GoingRight;
				}
				else
				{
					int lineIndex = CurrentLineIndex;
					TargetLineIndex = lineIndex - 1;
					lastLineIndex = lineIndex;
					state = State.GoingLeft;
				}
			}
			else
			{	
				int lineIndex = CurrentLineIndex;
				TargetLineIndex = lineIndex + 1;
				lastLineIndex = lineIndex;
				state = State.GoingRight;
			}
		}
		else if(CanChangeLineToLeft())
		{
			int lineIndex = CurrentLineIndex;
			TargetLineIndex = lineIndex -1;
			lastLineIndex = lineIndex;
			state = State.GoingLeft;
		}
	}

	void RemoveFromList()
	{
		if(changingCars.Contains(this))
		{
			changingCars.Remove(this);	
		}
	}
	
	void AddToList()
	{
		if(!changingCars.Contains(this))
		{
			changingCars.Add(this);	
		}
	}

	bool CanChangeLineToRight()
	{
		// On two-way roads lanes 0 to 1 and 2 to 3 form separate sides, so a car moves right only
		// from 0 or 2 and left only from 1 or 3, never across the middle.
		if (GameManager.Instance.IsTowWayGame) 
		{
			int index = CurrentLineIndex;
			return (index == 0 || index == 2) && RightLine.absEmpty;
		} 

		// On one-way roads any lane except the last can move right.
		return CurrentLineIndex < LinesX.Length -1 && RightLine.absEmpty;
	}
	
	bool CanChangeLineToLeft()
	{
		if (GameManager.Instance.IsTowWayGame) 
		{
			int index = CurrentLineIndex;
			return (index == 1 || index == 3) && LeftLine.absEmpty;
		} 

		return CurrentLineIndex > 0 && LeftLine.absEmpty;
	}

	void ResetTriggers()
	{
		RightListener.transform.SetParent(transform);
		LeftListener.transform.SetParent(transform);
		
		LeftListener.transform.localPosition = LeftTriggerPos;
		RightListener.transform.localPosition = RightTriggerPos;
		
		// Idle triggers sit on Ignore Raycast, which Physics.Raycast skips by default; during a
		// change the state setter moves the target trigger to Default.
		RightListener.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		LeftListener.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
	}

	void UpdateRotation()
	{
		Vector3 euler = transform.eulerAngles;
		
		if(Reversed)
			euler.y = 180f - velocity/MaxSideSpeed * MaxRotationChangeY;
		else
			euler.y =  velocity/MaxSideSpeed * MaxRotationChangeY;
		
		transform.eulerAngles = euler;
	}

	void RefreshReverse()
	{
		// Reversed is true on two-way roads for the two left lanes.
		Reversed = GameManager.Instance.IsTowWayGame && CurrentLineIndex < 2;
	}

	void GoBackToLastLine()
	{
		// Once the target already is the last lane, the car keeps going back instead of turning
		// around again.
		if (TargetLineIndex == lastLineIndex) 
			return;

		// The old target trigger is reset first. Setting the opposite state then flashes the other
		// indicator and restarts DecisionTime, so the delay repeats before the car moves back.
		ResetTriggers();
		flashLight.StopLeftRightFlashing ();
		if (TargetLineIndex > lastLineIndex) 
		{
			TargetLineIndex = lastLineIndex;
			state = State.GoingLeft;
		} 
		else 
		{
			TargetLineIndex = lastLineIndex;
			state = State.GoingRight;
		}
	}
}
