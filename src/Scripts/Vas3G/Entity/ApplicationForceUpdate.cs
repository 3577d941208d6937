namespace Scripts.Vas3G
{
	namespace Entity
	{
		// The version the service asks for and how to tell the player about it.
		public class ApplicationForceUpdate : Result
		{
			public ApplicationForceUpdate() {}

			public int VersionCode { get; set; }

			public string MessageTitle { get; set; }

			public string MessageIconPath { get; set; }

			public string MessageImagePath { get; set; }

			public bool Force { get; set; }

			public string Url { get; set; }

			public string NotificationMessage { get; set; }
		}
	}
}
