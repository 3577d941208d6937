/// <summary>
/// Base of the career lose rules read from the distances to the targets: Update moves the gauge
/// gameOverValue toward 1 at FillSpeed or back toward 0 at UnFillSpeed per second, and the race is
/// lost for ReasonForLost once it is full.
/// </summary>
public abstract class DistanceLoseBase
{
    /// <summary>
    /// 0 is empty, 1 is full (lost).
    /// </summary>
    public float gameOverValue;

    /// <summary>
    /// At 0.2 a gauge fills from empty in 5 seconds; at 0.1 it drains in 10.
    /// </summary>
    public float FillSpeed = 0.2f;
    public float UnFillSpeed = 0.1f;

    public abstract CareerModeStats.LoseReason ReasonForLost { get; }

    /// <summary>
    /// Called every UpdateRate seconds with the nearest and farthest target distances and the
    /// player's speed percent.
    /// </summary>
    public abstract bool Update(float MinDist, float MaxDist, float PlayerSpeedPercent, float UpdateRate);

    public virtual void UpdateUI(UIProgressBar slider, UILocalize localize)
    {
        slider.value = gameOverValue;
    }
}
