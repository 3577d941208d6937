/*
 * Bridges an asynchronous force-update check from Java to Unity. The proxy's success or error goes
 * through Response into static fields, and the coroutine started by Call waits for waitForResponse
 * to clear, then passes an ApplicationForceUpdate to the success or error callback.
 */
using UnityEngine;
using System.Collections;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;

public class NeedsForceUpdate
{
	private static bool waitForResponse = true;
	private static Vas3gApi.ForceUpdateCallback callback;
	private static Vas3gApi.ForceUpdateErrorCallback errorCallback;

	private static AndroidJavaObject response;
	private static bool onSuccess;
	private static bool needsForce;

	public class JavaCallback : AndroidJavaProxy
	{
		public JavaCallback() : base(ApiManager.callbackPackageName + ".ApplicationForceUpdateCallback") {}
		public void success(bool needsForce, AndroidJavaObject response)
		{
			NeedsForceUpdate.Response(true, needsForce, response);
		}
		public void error(AndroidJavaObject response)
		{
			// The error call has no flag from Java, so needsForce is stored as false;
			// errorCallback does not receive it.
			NeedsForceUpdate.Response(false, false, response);
		}
	}

	public void Call(MonoBehaviour context, Vas3gApi.ForceUpdateCallback _callback, Vas3gApi.ForceUpdateErrorCallback _errorCallback)
	{
		waitForResponse = true;
		callback = _callback;
		errorCallback = _errorCallback;
		context.StartCoroutine(WaitForResponse());
	}

	public static void Response(bool _success, bool _needsForce, AndroidJavaObject _response)
	{
		onSuccess = _success;
		needsForce = _needsForce;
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
			// needsForce comes from the Java success argument itself, passed alongside the
			// converted response object.
			callback(needsForce, ResponseAdapter.ConvertApplicationForceUpdate(response));
		}
		else
		{
			errorCallback(ResponseAdapter.ConvertApplicationForceUpdate(response));
		}
	}
}
