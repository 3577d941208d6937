using System.Collections.Generic;

namespace Scripts.Vas3G
{
	namespace Entity
	{
		// The rewards the campaign offers.
		public class RewardList : Result
		{
			public RewardList() {}

			public List<Reward> RewardDTOList { get; set; }
		}
	}
}
