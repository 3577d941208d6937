namespace Scripts.Vas3G
{
	namespace Entity
	{
		// The common part of every reply of the operator service, as ResponseAdapter copies it from the Java object; Error holds a failed conversion.
		public class Result
		{
			public Result() {}

			public bool Success { get; set; }

			public int Code { get; set; }

			public string Message { get; set; }

			public string Error { get; set; }
		}
	}
}
