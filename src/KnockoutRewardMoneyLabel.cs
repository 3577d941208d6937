/*
 * Shows the knockout prize: "16,000" for league "1", "32,000" for "2", otherwise "80,000".
 */
using UnityEngine;

public class KnockoutRewardMoneyLabel : MonoBehaviour
{
	private void Awake()
	{
		GetComponent<UILabel>().text = GameManager.Instance.KnockoutLeagueType == "1" ? "16,000" :
			GameManager.Instance.KnockoutLeagueType == "2" ? "32,000" : "80,000";
	}
}
