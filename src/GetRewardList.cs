/*
 * Same wait-and-dispatch bridge as the other request classes, but with three outcomes. The proxy
 * reports success, campaign finished or error as codes 0, 1 and 2 through Response, and the
 * coroutine then calls the callback for that code with a converted RewardList. All state is
 * static.
 */
using UnityEngine;
using System.Collections;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;

public class GetRewardList
{
	private static bool waitForResponse = true;
	/// <summary>
	/// Starts at 2, the error code; WaitForResponse sends every value other than 0 and 1 to
	/// errorCallback.
	/// </summary>
	private static int onSuccess = 2;
	private static Vas3gApi.RewardListCallback callback;
	private static Vas3gApi.RewardListCallback campaignFinishedCallback;
	/// <summary>
	/// All three callbacks share one delegate type, so each outcome receives a RewardList built the
	/// same way by ConvertRewardList.
	/// </summary>
	private static Vas3gApi.RewardListCallback errorCallback;
	private static AndroidJavaObject response;

	public class JavaCallback : AndroidJavaProxy
	{
		public JavaCallback() : base(ApiManager.callbackPackageName + ".RewardListCallback") {}
		public void success(AndroidJavaObject response)
		{
			GetRewardList.Response(0, response);
		}
		public void campaignFinished(AndroidJavaObject response)
		{
			GetRewardList.Response(1, response);
		}
		public void error(AndroidJavaObject response)
		{
			GetRewardList.Response(2, response);
		}
	}

	public void Call(MonoBehaviour context, Vas3gApi.RewardListCallback _callback, Vas3gApi.RewardListCallback _campaignFinishedCallback, Vas3gApi.RewardListCallback _errorCallback)
	{
		waitForResponse = true;
		callback = _callback;
		campaignFinishedCallback = _campaignFinishedCallback;
		errorCallback = _errorCallback;
		context.StartCoroutine(WaitForResponse());
	}

	public static void Response(int _success, AndroidJavaObject _response)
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
		if(onSuccess==0)
		{
			callback(ResponseAdapter.ConvertRewardList(response));
		}
		else if(onSuccess==1)
		{
			campaignFinishedCallback(ResponseAdapter.ConvertRewardList(response));
		}
		else
		{
			errorCallback(ResponseAdapter.ConvertRewardList(response));
		}
	}
}
