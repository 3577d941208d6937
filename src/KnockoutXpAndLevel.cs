/*
 * Shows classic cash plus knockout XP and level, both derived from total knockout XP. Start fills
 * the labels, and the countdown menu refreshes them after charging the fee.
 */
using UnityEngine;

public class KnockoutXpAndLevel : MonoBehaviour
{
	public UILabel CashLabel;
	public UILabel xpLable;
	public UILabel levelLabel;
	public UIProgressBar XPProgressBar;

	private float CurrentLevelXP;
	private float CurrentXP;
	
	private void Start()
	{
		UpdateLabels();
	}
	
	public void UpdateLabels()
	{
		// "#,0" groups thousands and drops decimals, so 12345 shows as 12,345 in comma-separated
		// cultures.
		CashLabel.text = ScoreManager.Instance.userTotalClassicCash.ToString("#,0");
		
		CurrentXP = KnockoutLevelCalculator.GetCurrentXp(ScoreManager.Instance.userTotalKnockoutXp);
		xpLable.text = CurrentXP.ToString("#,0");
		CurrentLevelXP = KnockoutLevelCalculator.GetCurrentLevel(ScoreManager.Instance.userTotalKnockoutXp);
		levelLabel.text = CurrentLevelXP.ToString("#,0");
	}
}
