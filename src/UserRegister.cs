using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;

/// <summary>
/// Asks the game server (createnewkey) for the session key the encrypted requests use, once,
/// whenever HashData holds none; requests wait while IsGettingKey.
/// </summary>
public static class UserRegister
{
    public static bool IsGettingKey { get; private set; }

    public static void getKey()
    {
        if (IsGettingKey || !string.IsNullOrEmpty(HashData.Instance.Key))
            return;
        // Set before sending: SendPostRequest calls getKey again for this request too.
        IsGettingKey = true;
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/createnewkey", " ", OnKey, true, false);
    }

    static void OnKey(HttpPostResponseData response)
    {
        if (response.StatusCode == HttpStatusCode.OK)
        {
            var reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Response);
            if (reply != null && reply.ContainsKey("key") && !string.IsNullOrEmpty(reply["key"]))
                HashData.Instance.SetKey(reply["key"]);
        }
        IsGettingKey = false;
    }
}
