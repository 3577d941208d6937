/*
 * Waits for the asynchronous outcome reported to its SendOdChargingCallback proxy and hands it to
 * Unity code. Call stores the callbacks and starts the coroutine, the proxy feeds Response, and
 * once waitForResponse clears, the coroutine passes a Result from ConvertResult to the matching
 * callback.
 */
using UnityEngine;
using System.Collections;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;

public class SendOdCharging
{
	private static bool waitForResponse = true;

	private static Vas3gApi.ResultCallback callback;
	private static Vas3gApi.ResultCallback errorCallback;

	private static AndroidJavaObject response;
	private static bool onSuccess;

	public class JavaCallback : AndroidJavaProxy
	{
		public JavaCallback() : base(ApiManager.callbackPackageName + ".SendOdChargingCallback") {}
		public void success(AndroidJavaObject response)
		{
			SendOdCharging.Response(true, response);
		}
		public void error(AndroidJavaObject response)
		{
			SendOdCharging.Response(false, response);
		}
	}

	public void Call(MonoBehaviour context, Vas3gApi.ResultCallback _callback, Vas3gApi.ResultCallback _errorCallback)
	{
		// Reset before the coroutine starts, so it waits for this call's answer instead of reusing
		// an earlier one.
		waitForResponse = true;
		callback = _callback;
		errorCallback = _errorCallback;
		context.StartCoroutine(WaitForResponse());
	}

	public static void Response(bool _success, AndroidJavaObject _response)
	{
		onSuccess = _success;
		response = _response;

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
			callback(ResponseAdapter.ConvertResult(response));
		}
		else
		{
			errorCallback(ResponseAdapter.ConvertResult(response));
		}
	}
}
