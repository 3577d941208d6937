/*
 * Each frame, tells Achievements whether this object's car is accelerating above 99% of its top
 * speed, and reports its km speed.
 */
using UnityEngine;

public class TopSpeedMonitor : MonoBehaviour {
	
	CarMove carMove;
	void Start () {
		carMove = GetComponent<CarMove>();
	}
	
	void Update () {
		if (carMove == null)
		{
			// Retries the CarMove lookup every frame until the component exists.
			Start();
			return;
		}
		
		bool InTopSpeed = carMove.enabled && carMove.accelerating && carMove.CurrentPercentOfSpeed > 0.99f;
        float FakeSpeed = carMove.FakeSpeedInKm;
		if(Achievements.Instance != null)
		{
			Achievements.Instance.UpdateTopSpeed(InTopSpeed);
            Achievements.Instance.SetCurrentSpeed(FakeSpeed);
		}
	}
}
