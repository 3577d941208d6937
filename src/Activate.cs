/*
 * Turns an asynchronous Java activation reply into a call to one of two C# callbacks on Unity's
 * main thread. The Java side calls the JavaCallback proxy, whose methods record the outcome
 * through Response. A coroutine started by Call polls for that each frame, then dispatches the
 * reply converted by ResponseAdapter.ConvertParticipantActivation. All state is static, so one
 * activation of this kind can be pending at a time.
 */
using System.Collections;

using UnityEngine;

using Scripts.Vas3G.Entity;
using Scripts.Vas3G.Request;

using static Scripts.Vas3G.Vas3gApi;

using ActivateRequest = Scripts.Vas3G.Request.ActivateRequest;

public class Activate
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".ParticipantActivationCallback") {}

        public void success(AndroidJavaObject response)
        {
            Activate.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            Activate.Response(false, response);
        }
    }

    static ParticipantActivationCallback callback;
    static ParticipantActivationCallback errorCallback;

    static AndroidJavaObject response;
    static bool onSuccess;


    public void Call(MonoBehaviour context, ParticipantActivationCallback _callback, ParticipantActivationCallback _errorCallback)
    {

        // Only Response clears this flag. Resetting it first keeps the false value left by an
        // earlier reply from ending this new wait at once with that old reply.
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
