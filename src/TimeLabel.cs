/*
 * Shows how far the career timer differs from the current wave's desired minutes, as minutes and
 * seconds.
 */
using UnityEngine;

public class TimeLabel : MonoBehaviour {
	void Start () {
		var timeLeft = CareerModeStats.Instance.GetTimer();
		timeLeft -= System.TimeSpan.FromMinutes(FindObjectOfType<CareerJobs>().datas[GameManager.Instance.CareerModeWaveIndex].DesiredTime);
		UILabel label = GetComponent<UILabel>();
		label.text = string.Empty;
		// Absolute values drop the sign, so 90 seconds over or under both read 1':30''.
		label.text += Mathf.Abs(timeLeft.Minutes)+"'";
		label.text += ":"+ Mathf.Abs(timeLeft.Seconds)+"''";
	}
}
