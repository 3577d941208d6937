/*
 * On each physics step above 100 km/h, reports the step time as time above speed, and also as
 * opposite-lane time when not crashed.
 */
using UnityEngine;

public class SpeedDependedScoreController : MonoBehaviour {
	private CarMove myCar;
	private void Awake()
	{
		this.myCar = GetComponent<CarMove> ();
	}
	void FixedUpdate()
	{
		if(this.myCar.enabled && myCar.FakeSpeedInKm > 100)
		{
			ScoreManager.Instance.IncKeepSpeedAbove100Kmh(Time.fixedDeltaTime);
			if(this.myCar.InOppositLine && !myCar.Crashed)
			{
				ScoreManager.Instance.IncOppositLine(Time.fixedDeltaTime);	
			}
		}
	}
}
