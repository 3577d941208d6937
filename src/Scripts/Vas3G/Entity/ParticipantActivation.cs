namespace Scripts.Vas3G
{
	namespace Entity
	{
		// A participant's activation: phone, device, activation and referrer codes.
		public class ParticipantActivation : Result
		{
			public ParticipantActivation() {}

			public string PhoneNumber { get; set; }

			public long ActivationCode { get; set; }

			public string DeviceId { get; set; }

			public string ReferrerCode { get; set; }

			public bool CampaignActive { get; set; }
		}
	}
}
