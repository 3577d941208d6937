using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;

/// <summary>
/// Signs this device in to the game server (login). Until then only the routes in
/// HttpWebRequestSender's ignore list are sent; the token then goes with every request.
/// </summary>
public static class DormevoLogin
{
    public static string Token { get; private set; }
    public static bool IsLogined { get; private set; }
    public static event Action<bool> OnLoginCompleted;

    public static void Login()
    {
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/login", "username=" + GameManager.Instance.UserName, OnLogin, true, false);
    }

    static void OnLogin(HttpPostResponseData response)
    {
        bool success = false;
        if (response.StatusCode == HttpStatusCode.OK)
        {
            var reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Response);
            if (reply != null && reply.ContainsKey("token") && !string.IsNullOrEmpty(reply["token"]))
            {
                Token = reply["token"];
                IsLogined = true;
                success = true;
            }
        }
        if (OnLoginCompleted != null)
            OnLoginCompleted(success);
    }
}
