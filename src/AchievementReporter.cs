/*
 * Counts achievements that are got but not yet claimed and shows that number on a label, which is
 * hidden when the count is zero.
 */
using UnityEngine;

public class AchievementReporter : MonoBehaviour {

	public UILabel label;
	int count;
	// Use this for initialization
	void Start () {
		Calculate ();
		label.enabled = count > 0;
		label.text = count.ToString ();
	}

	/// <summary>
	/// Runs only once, from Start, so count accumulates from zero.
	/// </summary>
	void Calculate () {
		if (Achievements.Instance == null) {
			count = 0;
			return;
		}

		if (Achievements.Instance.data.AchivementState != null) {
			foreach (var reward in Achievements.Instance.data.AchivementState) {
				if (reward.Value.Got == true && reward.Value.Claimed == false) {
					count += 1;
				}
			}
		}
	}

}
