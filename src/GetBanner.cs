/*
 * Delivers the reply to a Java ResultCallback, converted by ResponseAdapter.ConvertResult, to a C#
 * success or error callback. Call must run first: it resets the wait flag and stores the callbacks
 * that the coroutine reads once Response clears the flag. A Response that arrives before Call is
 * ignored, because Call sets the flag back to true.
 */
using System.Collections;

using UnityEngine;

using Scripts.Vas3G.Request;
using Scripts.Vas3G.Entity;

using static Scripts.Vas3G.Vas3gApi;

using GetBannerRequest = Scripts.Vas3G.Request.GetBannerRequest;

public class GetBanner
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".ResultCallback") {}

        /// <summary>
        /// Called by the Java side on the success path. It passes the raw Java object on
        /// unconverted.
        /// </summary>
        public void success(AndroidJavaObject response)
        {
            GetBanner.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetBanner.Response(false, response);
        }
    }

    static ResultCallback callback;
    static ResultCallback errorCallback;

    static AndroidJavaObject response;
    static bool onSuccess;


    public void Call(MonoBehaviour context, ResultCallback _callback, ResultCallback _errorCallback)
    {

        waitForResponse = true;

        callback = _callback;
        errorCallback = _errorCallback;

        context.StartCoroutine(WaitForResponse());
    }

    private static IEnumerator WaitForResponse()
    {
        while(waitForResponse == true)
        {
            yield return null;
        }

        if(onSuccess == true){
            callback.Invoke(ResponseAdapter.ConvertResult(response));
        }else{
            errorCallback.Invoke(ResponseAdapter.ConvertResult(response));
        }

    }

    public static void Response(bool _success, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        waitForResponse = false;
    }

}
