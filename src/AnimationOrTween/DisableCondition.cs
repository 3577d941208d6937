namespace AnimationOrTween
{
	/// <summary>
	/// Whether the GetActiveTween object should get disabled when the tween finishes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// These numbers match Direction: -1 for reverse and 1 for forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
