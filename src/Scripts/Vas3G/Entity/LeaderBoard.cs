using System.Collections.Generic;

namespace Scripts.Vas3G
{
	namespace Entity
	{
		// The player's own rank and score with the board's items.
		public class LeaderBoard : Result
		{
			public LeaderBoard() {}

			public int MyRank { get; set; }

			public int MyScore { get; set; }

			public List<LeaderBoardItem> LeaderboardItems { get; set; }
		}
	}
}
