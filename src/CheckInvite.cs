/*
 * Relays a Java CheckInviteCallback reply to C# success or error callbacks, and also serves as the
 * reply type itself. Its four properties are per-instance data, while the wait flag, stored
 * callbacks and raw Java reply are static and belong to the single pending check. Call arms the
 * wait, the JavaCallback methods fill it through Response, and a coroutine converts the reply with
 * ResponseAdapter.ConvertCheckInvite.
 */
using System.Collections;

using UnityEngine;

using Scripts.Vas3G.Request;
using Scripts.Vas3G.Entity;

using static Scripts.Vas3G.Vas3gApi;

using CheckInviteRequest = Scripts.Vas3G.Request.CheckInviteRequest;

public class CheckInvite : Result
{
    // The reply's members ResponseAdapter fills (it builds a CheckInvite as the reply).
    public int InviteCount { get; set; }
    public int RemainedPoint { get; set; }
    public int Score { get; set; }
    public string Rank { get; set; }

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".CheckInviteCallback") {}

        public void success(AndroidJavaObject response)
        {
            CheckInvite.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            CheckInvite.Response(false, response);
        }
    }

    static CheckInviteCallback callback;
    static CheckInviteCallback errorCallback;

    static AndroidJavaObject response;
    static bool onSuccess;


    public void Call(MonoBehaviour context, CheckInviteCallback _callback, CheckInviteCallback _errorCallback)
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

        // Both branches convert the reply the same way. Only the choice of callback depends on
        // whether success or error fired.
        if(onSuccess == true){
            callback.Invoke(ResponseAdapter.ConvertCheckInvite(response));
        }else{
            errorCallback.Invoke(ResponseAdapter.ConvertCheckInvite(response));
        }

    }

    public static void Response(bool _success, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        waitForResponse = false;
    }

}
