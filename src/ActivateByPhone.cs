/*
 * Forwards a Java ParticipantActivationCallback reply to C# success or error callbacks. It uses
 * the same Java interface name as Activate but keeps its own static state, so one request of each
 * kind can be pending at once. JavaCallback's methods record the outcome through Response, and the
 * coroutine from Call polls each frame until then. Both outcomes go through
 * ResponseAdapter.ConvertParticipantActivation.
 */
using System.Collections;

using UnityEngine;

using Scripts.Vas3G.Entity;
using Scripts.Vas3G.Request;

using static Scripts.Vas3G.Vas3gApi;

using ActivateByPhoneRequest = Scripts.Vas3G.Request.ActivateByPhoneRequest;

public class ActivateByPhone
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".ParticipantActivationCallback") {}

        public void success(AndroidJavaObject response)
        {
            ActivateByPhone.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            ActivateByPhone.Response(false, response);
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
        // Each pass resumes one frame later. If the context object is destroyed or deactivated,
        // the coroutine stops and neither callback runs.
        while(waitForResponse == true)
        {
            yield return null;
        }

        if(onSuccess == true){
            callback.Invoke(ResponseAdapter.ConvertParticipantActivation(response));
        }else{
            errorCallback.Invoke(ResponseAdapter.ConvertParticipantActivation(response));
        }

    }

    public static void Response(bool _success, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        waitForResponse = false;
    }
}
