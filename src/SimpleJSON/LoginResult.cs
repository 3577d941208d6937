namespace SimpleJSON
{
   
	public class LoginResult {
		private bool _success;
		private InAppError _error;

		// Example Json:
		// {
		//   "success": true
    //   "scopes": {}
		// }
		//
		// Example Error Json:
		// {
		//   "success" = false
		//   "error" = "Some error"
		// }

		public static LoginResult FromJson(string json) {
			LoginResult result = new LoginResult();
			JSONNode node = JSON.Parse(json);

			// Only a failed login fills _error, so GetError returns null after success.
			result._success = node["success"].AsBool;
			if (!result._success) {
				result._error = InAppError.Create(node["error"]);
			}

			return result;
		}

		public bool IsSuccess() {
			return _success;
		}

		public InAppError GetError() {
			return _error;			
		}
	}

}
