namespace Scripts.Vas3G
{
	// The span a leaderboard covers; Vas3gApi turns it into the Java side's constant of the same name.
	public enum Vas3gTimeType
	{
		Day,
		Week,
		Month
	}
}
