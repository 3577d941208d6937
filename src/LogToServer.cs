/*
 * Sends a tagged log message to the server as a POST to "logs/submitLog", with store name and
 * version appended; in the Unity editor on macOS or Windows it only writes the message to the
 * console as an error.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Sockets;
using Newtonsoft.Json.Serialization;

public static class LogToServer
{
    private static OnHttpWebRequestComplete completeHandler;

    public static void Log(string TAG, string Content)
    {
        if (Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.LogError( "LogToServer: " +  TAG + " " + Content);
            return;
        }
        HttpWebRequestSender.Instance.SendPostRequest("logs/submitLog","tag="+TAG+"&content="+Content+"&storeName="+VersionCheck.marketName+"&version="+VersionCheck.Version, OnComplete,true);
    }

    static void OnComplete(HttpPostResponseData data)
    {
        if (data.StatusCode == ResponseStatusCode.Success)
        {
        }
    }
}
