/*
 * Bridges the Java ConfirmOdChargingCallback interface to C# ResultCallback handlers. Its success
 * or error reply is recorded by Response and later delivered by a coroutine. Although the Java
 * interface has its own name, the C# side uses the general ResultCallback type and
 * ResponseAdapter.ConvertResult. State is static and shared by every ConfirmOdCharging instance.
 */
using System.Collections;

using UnityEngine;

using Scripts.Vas3G.Request;
using Scripts.Vas3G.Entity;

using static Scripts.Vas3G.Vas3gApi;

using ConfirmOdChargingRequest = Scripts.Vas3G.Request.ConfirmOdChargingRequest;

public class ConfirmOdCharging
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".ConfirmOdChargingCallback") {}

        public void success(AndroidJavaObject response)
        {
            ConfirmOdCharging.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            ConfirmOdCharging.Response(false, response);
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

    /// <summary>
    /// Can be called from whatever thread the Java side uses. It only stores values; the callbacks
    /// run later from the coroutine on Unity's main thread.
    /// </summary>
    public static void Response(bool _success, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        waitForResponse = false;
    }

}
