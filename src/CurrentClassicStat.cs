/*
 * Holds the per-run counters of a classic-mode drive and turns them into score and money figures.
 * Callers fill the Amount fields, then call UpdatedScoreAndMoneyData, which recomputes every Score
 * field and then every Money field from those counters. Both totals are also scaled by
 * ScoreManager.Instance multipliers, so that singleton must exist at call time. Nothing
 * accumulates between calls: each call overwrites all results from the current Amount values.
 */
using UnityEngine;

public class CurrentClassicStat {
    public safeFloat DistanceAmount;
    public safeInt OverTakeAmount;
    public safeInt OverTakeComboAmount;
    public safeInt ZicZacAmount;
    public safeInt ZicZacComboAmount;
    public safeFloat KeepAbove100KmhAmount;
    public safeFloat OppositLineAmount;

    /// <summary>
    /// Only the score uses this counter for distance; money uses DistanceAmount instead.
    /// </summary>
    public safeFloat HighSpeedDistanceAmount;

    public safeFloat DistanceScore;
    public safeFloat OverTakeScore;
    public safeFloat OverTakeComboScore;
    public safeFloat ZicZacScore;
    public safeFloat ZicZacComboScore;
    public safeFloat KeepAbove100KmhScore;
    public safeFloat OppositLineScore;
    public safeFloat TotalScore;

    public safeFloat DistanceMoney;
    public safeFloat OverTakeMoney;
    public safeFloat OverTakeComboMoney;
    public safeFloat ZicZacMoney;
    public safeFloat ZicZacComboMoney;
    public safeFloat KeepAbove100KmhMoney;
    public safeFloat OppositLineMoney;
    public safeFloat TotalMoney;
    public void UpdatedScoreAndMoneyData() {
        UpdateScore();
        UpdateMoney();
    }
    private void UpdateScore() {
        // For example, a HighSpeedDistanceAmount of 2 gives 2 * 125 * 25 = 6250 points.
        this.DistanceScore = (safeFloat)(HighSpeedDistanceAmount * 125 * 25);
        this.OverTakeScore = (safeFloat)(OverTakeAmount * 10 * 25f);
        // Combos grow slightly faster than linearly: a combo amount of 10 gives 10^1.2 ≈ 15.85,
        // times 150 ≈ 2377 points.
        this.OverTakeComboScore = (safeFloat)(Mathf.Pow(OverTakeComboAmount, 1.2f) * 150);
        this.ZicZacScore = (safeFloat)(ZicZacAmount * 100);
        this.ZicZacComboScore = (safeFloat)(ZicZacComboAmount * 300);
        this.KeepAbove100KmhScore = (safeFloat)(KeepAbove100KmhAmount * 5 * 25);
        this.OppositLineScore = (safeFloat)(OppositLineAmount * 8.26f * 25);

        this.TotalScore = (safeFloat)(DistanceScore + OverTakeScore + OverTakeComboScore + ZicZacScore + ZicZacComboScore + KeepAbove100KmhScore + OppositLineScore);
        // The multiplier applies only to the sum, so the per-category Score fields stay unscaled.
        this.TotalScore = (safeFloat)(this.TotalScore * ScoreManager.Instance.ScoreMultiplier);
    }
    private void UpdateMoney() {
        this.DistanceMoney = (safeFloat)(DistanceAmount * 150);
        this.OverTakeMoney = (safeFloat)(OverTakeAmount * 15);
        this.OverTakeComboMoney = (safeFloat)(Mathf.Pow(OverTakeComboAmount, 1.2f) * 20);
        this.ZicZacMoney = (safeFloat)(ZicZacAmount * 15);
        this.ZicZacComboMoney = (safeFloat)(ZicZacComboAmount * 20);
        // Time above 100 km/h is paid one to one, with no factor.
        this.KeepAbove100KmhMoney = (safeFloat)(KeepAbove100KmhAmount);
        this.OppositLineMoney = (safeFloat)(OppositLineAmount * 8.5f);

        // Money is scaled twice, here by ClassicMoneyMultiplier and on the next line by
        // ScoreMultiplier; with both at 2, a raw sum of 100 becomes 400.
        this.TotalMoney = (safeFloat)((DistanceMoney + OverTakeMoney + OverTakeComboMoney + ZicZacMoney + ZicZacComboMoney + KeepAbove100KmhMoney + OppositLineMoney) * ScoreManager.Instance.ClassicMoneyMultiplier);
        this.TotalMoney = (safeFloat)(this.TotalMoney * ScoreManager.Instance.ScoreMultiplier);
    }

}
