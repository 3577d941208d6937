namespace Scripts.Vas3G
{
	namespace Entity
	{
		// One reward of the campaign: its code, text and points.
		public class Reward
		{
			public Reward() {}

			public string Code { get; set; }

			public string Text { get; set; }

			public int Point { get; set; }
		}
	}
}
