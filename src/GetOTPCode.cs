/*
 * Brings the Java side's ResultCallback answer to C# code. The proxy's success or error method
 * stores the answer through Response, and the coroutine begun in Call waits for that. It then
 * calls the matching C# callback with ResponseAdapter.ConvertResult's output. All fields are
 * static, so a new Call before an answer arrives swaps in the new callbacks for the pending wait.
 */
using System.Collections;

using UnityEngine;

using Scripts.Vas3G.Request;
using Scripts.Vas3G.Entity;

using static Scripts.Vas3G.Vas3gApi;

using GetOTPCodeRequest = Scripts.Vas3G.Request.GetOTPCodeRequest;

public class GetOTPCode
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".ResultCallback") {}

        /// <summary>
        /// May run on a thread other than Unity's main one, so it only records the reply; the
        /// callbacks run later inside the coroutine.
        /// </summary>
        public void success(AndroidJavaObject response)
        {
            GetOTPCode.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetOTPCode.Response(false, response);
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
