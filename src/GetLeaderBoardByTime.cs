/*
 * Waits for a reply to a Java LeaderBoardCallback proxy and passes it, converted by
 * ResponseAdapter.ConvertLeaderBoard, to a C# success or error callback. Response, called from the
 * proxy, records the outcome and clears the flag that the coroutine started by Call polls each
 * frame. Its state is static and separate from GetLeaderBoard's.
 */
using System.Collections;

using UnityEngine;

using GetLeaderBoardByTimeRequest = Scripts.Vas3G.Request.GetLeaderBoardByTimeRequest;
using Scripts.Vas3G.Request;
using Scripts.Vas3G.Entity;

using static Scripts.Vas3G.Vas3gApi;

public class GetLeaderBoardByTime
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".LeaderBoardCallback") {}

        public void success(AndroidJavaObject response)
        {
            GetLeaderBoardByTime.Response(true, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetLeaderBoardByTime.Response(false, response);
        }
    }

    static LeaderBoardCallback callback;
    static LeaderBoardCallback errorCallback;

    static AndroidJavaObject response;
    static bool onSuccess;

    public void Call(MonoBehaviour context, LeaderBoardCallback _callback, LeaderBoardCallback _errorCallback)
    {

        // Must come before StartCoroutine. Otherwise the flag would keep its false value from the
        // previous reply, and the new coroutine would deliver that stale reply at once.
        waitForResponse = true;

        callback = _callback;
        errorCallback = _errorCallback;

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
