/*
 * Relays a Java LeaderBoardCallback reply to C# success or error callbacks, converting it with
 * ResponseAdapter.ConvertLeaderBoard. JavaCallback's methods pass the outcome to Response, and the
 * coroutine from Call waits on the static flag for it. GetLeaderBoardByTime implements the same
 * Java interface name but keeps separate static state, so one request of each can be pending at
 * once.
 */
using System.Collections;

using UnityEngine;

using GetLeaderBoardRequest = Scripts.Vas3G.Request.GetLeaderBoardRequest;
using Scripts.Vas3G.Request;
using Scripts.Vas3G.Entity;

using static Scripts.Vas3G.Vas3gApi;

public class GetLeaderBoard
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".LeaderBoardCallback") {}

        public void success(AndroidJavaObject response)
        {
            GetLeaderBoard.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetLeaderBoard.Response(false, response);
        }
    }

    static LeaderBoardCallback callback;
    static LeaderBoardCallback errorCallback;

    static AndroidJavaObject response;
    static bool onSuccess;

    public void Call(MonoBehaviour context, LeaderBoardCallback _callback, LeaderBoardCallback _errorCallback)
    {

        waitForResponse = true;

        callback = _callback;
        errorCallback = _errorCallback;

        // Runs on the given MonoBehaviour, so disabling or destroying it stops the wait and
        // neither callback fires.
        context.StartCoroutine(WaitForResponse());
    }

    private static IEnumerator WaitForResponse()
    {
        while (waitForResponse == true)
        {
            yield return null;
        }

        if (onSuccess == true)
        {
            callback.Invoke(ResponseAdapter.ConvertLeaderBoard(response));
        }
        else
        {
            errorCallback.Invoke(ResponseAdapter.ConvertLeaderBoard(response));
        }

    }

    public static void Response(bool _success, AndroidJavaObject _response)
    {
        onSuccess = _success;
        response = _response;
        waitForResponse = false;
    }

}
