/*
 * Relays the outcome of a Java call, reported as either a response or a failure, to C# callbacks
 * from a coroutine that polls each frame. onResponse and onFailure store the outcome through
 * Response, and the coroutine started by Call waits for it. Failures skip ResponseAdapter: the
 * error callback gets a new ParticipantActivation that carries only the failure's text.
 */
using System.Collections;

using UnityEngine;

using Scripts.Vas3G.Entity;
using Scripts.Vas3G.Request;
using static Scripts.Vas3G.Vas3gApi;

using ActivateByHeaderRequest = Scripts.Vas3G.Request.ActivateByHeaderRequest;

public class ActivateByHeader
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".ActivationByHeaderCallback") {}

        /// <summary>
        /// Any response object counts as success, whatever it holds. Its body is read through the
        /// Java body() method, and a null response passes a null body on.
        /// </summary>
        public void onResponse(AndroidJavaObject call, AndroidJavaObject response)
        {
            AndroidJavaObject body = null;
            if(response != null){
                body = response.Call<AndroidJavaObject>("body");
            }
            ActivateByHeader.Response(true, body);
        }

        public void onFailure(AndroidJavaObject call, AndroidJavaObject t)
        {
            ActivateByHeader.Response(false, t);
        }
    }

    static ParticipantActivationCallback callback;
    static ParticipantActivationCallback errorCallback;

    static AndroidJavaObject response;
    static bool onSuccess;


    public void Call(MonoBehaviour context, ParticipantActivationCallback _callback, ParticipantActivationCallback _errorCallback)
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
            callback.Invoke(ResponseAdapter.ConvertParticipantActivation(response));
        }else{
            ParticipantActivation participantActivation = new ParticipantActivation();
            // Calls toString on the Java failure object, so onFailure must be given a non-null
            // one.
            participantActivation.Error = response.Call<string>("toString");
            errorCallback.Invoke(participantActivation);
        }

    }

    public static void Response(bool _success, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        waitForResponse = false;
    }
}
