/*
 * Carries an asynchronous referrer-code result from Java back into Unity's frame loop: Call stores
 * the callbacks and starts a coroutine, the JavaCallback proxy passes the Java answer to Response,
 * and once Response clears waitForResponse the coroutine calls the matching callback. All state is
 * static and shared across instances and calls.
 */
using UnityEngine;
using System.Collections;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;

public class GetReferrerCode
{
	private static bool waitForResponse = true;
	private static Vas3gApi.GetReferrerCodeCallback callback;
	private static Vas3gApi.GetReferrerCodeErrorCallback errorCallback;

	private static AndroidJavaObject response;
	private static bool onSuccess;
	private static string referrerCode;

	public class JavaCallback : AndroidJavaProxy
	{
		public JavaCallback() : base(ApiManager.callbackPackageName + ".GetReferrerCodeCallback") {}
		/// <summary>
		/// These method names must match the Java interface's methods, because the proxy is invoked
		/// by name.
		/// </summary>
		public void success(string referrerCode, AndroidJavaObject response)
		{
			GetReferrerCode.Response(true, referrerCode, response);
		}
		public void error(AndroidJavaObject response)
		{
			GetReferrerCode.Response(false, null, response);
		}
	}

	public void Call(MonoBehaviour context, Vas3gApi.GetReferrerCodeCallback _callback, Vas3gApi.GetReferrerCodeErrorCallback _errorCallback)
	{
		waitForResponse = true;
		callback = _callback;
		errorCallback = _errorCallback;
		context.StartCoroutine(WaitForResponse());
	}

	public static void Response(bool _success, string _referrerCode, AndroidJavaObject _response)
	{
		onSuccess = _success;
		referrerCode = _referrerCode;
		response = _response;
		// Set last, after the result fields, so the coroutine never reads them before they are
		// stored.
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
			callback(referrerCode, ResponseAdapter.ConvertGetReferrerCode(response));
		}
		else
		{
			errorCallback(ResponseAdapter.ConvertGetReferrerCode(response));
		}
	}
}
