namespace Scripts.Vas3G
{
	namespace Entity
	{
		// Sign-in state of this device: whether it is authenticated and with which phone number.
		public class Vas3gService : Result
		{
			public Vas3gService() {}

			public bool Authenticated { get; set; }

			public string PhoneNumber { get; set; }
		}
	}
}
