/*
 * Result with the referrer code added, filled by ResponseAdapter.ConvertGetReferrerCode.
 */
namespace Scripts.Vas3G
{
	namespace Entity
	{
		public class ReferrerCodeResponse : Result
		{
			public ReferrerCodeResponse() {}

			public string ReferrerCode { get; set; }
		}
	}
}
