namespace AnimationOrTween
{
	/// <summary>
	/// What action to take if the GetActiveTween object happens to be disabled when the play event is fired.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, so an unset field reads as DoNothing.
		/// </summary>
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}
}
