using System.Collections;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One call to a game server route: SetData fills the form fields, Fire posts them through
/// HttpWebRequestSender, and the callback gets the status and the reply parsed as T (default(T)
/// when the status is not OK or the reply does not parse).
/// </summary>
public class BaseRequest<T>
{
    public delegate void OnResponseDelegate(HttpStatusCode code, T resp);

    private readonly string route;
    private readonly OnResponseDelegate callback;
    private string postData = string.Empty;
    private bool cancelled;

    public BaseRequest(string route, OnResponseDelegate callback)
    {
        this.route = route;
        this.callback = callback;
    }

    /// <summary>
    /// Each entry of the dictionary becomes one escaped form field, e.g. clanId=5&amp;hours=4.
    /// </summary>
    public BaseRequest<T> SetData(object data)
    {
        var fields = new List<string>();
        foreach (DictionaryEntry entry in (IDictionary)data)
            fields.Add(System.Uri.EscapeDataString(entry.Key.ToString()) + "=" + System.Uri.EscapeDataString(System.Convert.ToString(entry.Value, System.Globalization.CultureInfo.InvariantCulture)));
        postData = string.Join("&", fields);
        return this;
    }

    /// <summary>
    /// encrypt sends the fields sealed with the session key; silent hides the connecting UI.
    /// </summary>
    public BaseRequest<T> Fire(bool encrypt = false, bool silent = false, int timeOut = HttpWebRequestSender.DefaultTimeOut)
    {
        HttpWebRequestSender.Instance.SendPostRequest(route, postData, OnComplete, silent, encrypt, timeOut);
        return this;
    }

    /// <summary>
    /// The reply still arrives, but the callback is no longer called.
    /// </summary>
    public void Cancel()
    {
        cancelled = true;
    }

    private void OnComplete(HttpPostResponseData response)
    {
        if (cancelled || callback == null)
            return;
        if (response.StatusCode != HttpStatusCode.OK)
        {
            callback(response.StatusCode, default(T));
            return;
        }
        T resp;
        try
        {
            resp = JsonConvert.DeserializeObject<T>(response.Response, JsonGlobalSetting.DefaultSetting);
        }
        catch (JsonException e)
        {
            Debug.LogError("Could not parse the reply of " + route + ": " + response.Response + " (" + e.Message + ")");
            callback(HttpStatusCode.BadRequest, default(T));
            return;
        }
        callback(HttpStatusCode.OK, resp);
    }
}
