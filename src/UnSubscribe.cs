/*
 * Same bridge as SignOut for an unsubscribe request, with separate static state. Call stores the
 * callbacks and starts a coroutine, and the proxy hands success or error to Response. The
 * coroutine then calls the success callback with the authentication flag and a Vas3gService, or
 * the error callback with the Vas3gService alone.
 */
using UnityEngine;
using System.Collections;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;

public class UnSubscribe
{
	private static bool waitForResponse = true;
	private static Vas3gApi.Vas3gServiceCallback callback;
	private static Vas3gApi.Vas3gServiceErrorCallback errorCallback;

	private static AndroidJavaObject response;
	private static bool onSuccess;
	private static bool isAuthenticated;

	public class JavaCallback : AndroidJavaProxy
	{
		public JavaCallback() : base(ApiManager.callbackPackageName + ".Vas3gServiceCallback") {}
		public void success(bool isAuthenticated, AndroidJavaObject response)
		{
			UnSubscribe.Response(true, isAuthenticated, response);
		}
		public void error(AndroidJavaObject response)
		{
			UnSubscribe.Response(false, false, response);
		}
	}

	public void Call(MonoBehaviour context, Vas3gApi.Vas3gServiceCallback _callback, Vas3gApi.Vas3gServiceErrorCallback _errorCallback)
	{
		waitForResponse = true;
		callback = _callback;
		errorCallback = _errorCallback;
		context.StartCoroutine(WaitForResponse());
	}

	public static void Response(bool _success, bool _isAuthenticated, AndroidJavaObject _response)
	{
		onSuccess = _success;
		response = _response;
		isAuthenticated = _isAuthenticated;
		// Cleared after the three result fields, whatever order they are stored in, so the
		// coroutine sees all of them.
		waitForResponse = false;
	}

	private static IEnumerator WaitForResponse()
	{
		while(waitForResponse)
		{
			yield return null;
		}
		if(onSuccess)
		{
			callback(isAuthenticated, ResponseAdapter.ConvertVas3gService(response));
		}
		else
		{
			errorCallback(ResponseAdapter.ConvertVas3gService(response));
		}
	}
}
