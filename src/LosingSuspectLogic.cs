/*
 * Builds a lost-target failure meter. While the farthest distance exceeds the limit, gameOverValue
 * rises toward 1 at FillSpeed per update, otherwise it falls toward 0 at UnFillSpeed. The return
 * value reports whether the limit is exceeded.
 */
using UnityEngine;

public class LosingSuspectLogic : DistanceLoseBase
{
    float MaxAllowedDistance;

    public LosingSuspectLogic(float MaxAllowedDistance)
    {
        this.MaxAllowedDistance = MaxAllowedDistance;
    }

    public override CareerModeStats.LoseReason ReasonForLost
    {
        get
        {
            return CareerModeStats.LoseReason.LostTarget;
        }
    }

    public override bool Update(float MinDist, float MaxDist, float PlayerSpeedPercent, float UpdateRate)
    {
        bool DistRateTooFar = MaxDist > MaxAllowedDistance;
        if (DistRateTooFar)
        {
            gameOverValue = Mathf.MoveTowards(gameOverValue, 1f, FillSpeed * UpdateRate);
        }
        else
        {
            gameOverValue = Mathf.MoveTowards(gameOverValue, 0f, UnFillSpeed * UpdateRate);

        }
        return DistRateTooFar;
    }

    public override void UpdateUI(UIProgressBar slider, UILocalize localize)
    {
        base.UpdateUI(slider, localize);
        // The key is assigned only when it differs.
        if (localize.key != "COP_LOSING") localize.key = "COP_LOSING";
    }
}
