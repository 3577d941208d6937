/*
 * Relays an asynchronous Java result into Unity. Call stores the C# callbacks and starts a
 * coroutine that checks a static flag once per frame. Response, reached through the proxy's
 * success or error, stores the outcome and clears that flag, so the coroutine converts the stored
 * Java response and calls the matching callback.
 */
using UnityEngine;
using System.Collections;
using static Scripts.Vas3G.Vas3gApi;

public class Authenticate
{
	static Vas3gServiceCallback callback;
	static Vas3gServiceErrorCallback errorCallback;
	
	static AndroidJavaObject response;
	static bool onSuccess;
	static bool isAuthenticated;
	static bool waitForResponse = true;
	
	public class JavaCallback: AndroidJavaProxy {
	
        public JavaCallback(): base(ApiManager.callbackPackageName + ".Vas3gServiceCallback") {
		}
		
		public void success(bool isAuthenticated, AndroidJavaObject response) {
		    Response(true, isAuthenticated, response);
		}

		public void error(AndroidJavaObject response) {
			Response(false, false, response);
		}
	}

	
    public void Call(MonoBehaviour context, Vas3gServiceCallback _callback, Vas3gServiceErrorCallback  _errorCallback)
	{
		// The flag is reset before the coroutine starts so that it waits for a fresh Response
		// instead of acting on an earlier stored result.
		waitForResponse = true;
		callback = _callback;
		errorCallback = _errorCallback;
		context.StartCoroutine(WaitForResponse());
    }

	public static void Response(bool _success, bool _isAuthenticated, AndroidJavaObject _response) {
		onSuccess = _success;
		isAuthenticated = _isAuthenticated;
        response = _response;
        waitForResponse = false;
	}

	static IEnumerator WaitForResponse()
	{
		while(waitForResponse)
		{
			// Yielding null resumes the loop on the next frame.
			yield return null;
		}
		if (onSuccess)
			callback(isAuthenticated, ResponseAdapter.ConvertVas3gService(response));
		else{
			errorCallback(ResponseAdapter.ConvertVas3gService(response));
		}
	}

}
