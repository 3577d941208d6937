/*
 * Maps a Java InAppCampaignStateCallback reply to one of four C# callbacks, one per state the Java
 * side can report. Each proxy method passes its own integer code to Response, which stores it with
 * the reply and releases the coroutine that Call started. The coroutine then picks the callback by
 * that code and converts the reply with ResponseAdapter.ConvertResult.
 */
using System.Collections;

using UnityEngine;

using GetInAppCampaignStateRequest = Scripts.Vas3G.Request.GetInAppCampaignStateRequest;
using Scripts.Vas3G.Request;
using Scripts.Vas3G.Entity;

using static Scripts.Vas3G.Vas3gApi;


public class GetInAppCampaignState
{

    static bool waitForResponse = true;

    public class JavaCallback : AndroidJavaProxy
    {
        public JavaCallback() : base (ApiManager.callbackPackageName + ".InAppCampaignStateCallback") {}

        public void campaignOpen(AndroidJavaObject response)
        {
            GetInAppCampaignState.Response(b_campaignOpen, response);
        }

        public void invitationFinished(AndroidJavaObject response)
        {
            GetInAppCampaignState.Response(b_invitationFinished, response);
        }

        public void campaignFinished(AndroidJavaObject response)
        {
            GetInAppCampaignState.Response(b_campaignFinished, response);
        }

        public void error(AndroidJavaObject response)
        {
            GetInAppCampaignState.Response(b_error, response);
        }

    }

    /// <summary>
    /// There is one stored callback per code, and a second Call before the reply replaces all four.
    /// </summary>
    static ResultCallback campaignOpenCallback;
    static ResultCallback invitationFinishedCallback;
    static ResultCallback campaignFinishedCallback;
    static ResultCallback errorCallback;

    static AndroidJavaObject response;
    /// <summary>
    /// Codes 0 to 2 select the three named states; 3 and any other value fall through to
    /// errorCallback.
    /// </summary>
    const int b_campaignOpen = 0;
    const int b_invitationFinished = 1;
    const int b_campaignFinished = 2;
    const int b_error = 3;
    /// <summary>
    /// Starts at b_error. Call does not reset it, but the wait flag keeps it from being read until
    /// a Response stores a new code.
    /// </summary>
    static int stateCode = b_error;


    public void Call(MonoBehaviour context, ResultCallback _campaignOpenCallback, ResultCallback _invitationFinishedCallback, ResultCallback _campaignFinishedCallback, ResultCallback _errorCallback)
    {

        waitForResponse = true;

        campaignOpenCallback = _campaignOpenCallback;
        invitationFinishedCallback = _invitationFinishedCallback;
        campaignFinishedCallback = _campaignFinishedCallback;
        errorCallback = _errorCallback;

        context.StartCoroutine(WaitForResponse());
    }

    private static IEnumerator WaitForResponse()
    {
        while(waitForResponse == true)
        {
            yield return null;
        }

        // Example: invitationFinished passes 1. That fails this first test and matches
        // b_invitationFinished next, so invitationFinishedCallback runs.
        if(stateCode == b_campaignOpen){
            campaignOpenCallback.Invoke(ResponseAdapter.ConvertResult(response));
        }else if(stateCode == b_invitationFinished){
            invitationFinishedCallback.Invoke(ResponseAdapter.ConvertResult(response));
        }else if(stateCode == b_campaignFinished){
            campaignFinishedCallback.Invoke(ResponseAdapter.ConvertResult(response));
        }else{
            errorCallback.Invoke(ResponseAdapter.ConvertResult(response));
        }

    }

    public static void Response(int _stateCode, AndroidJavaObject _response)
    {
        stateCode = _stateCode;
        response = _response;
        waitForResponse = false;
    }

}
