namespace Scripts.Vas3G
{
	namespace Entity
	{
		// One row of a leaderboard.
		public class LeaderBoardItem
		{
			public LeaderBoardItem() {}

			public string Phone { get; set; }

			public int Rank { get; set; }

			public int Score { get; set; }
		}
	}
}
