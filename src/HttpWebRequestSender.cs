/*
 * Sends POST requests to a game server and downloads textures, running each as a coroutine on one
 * persistent MonoBehaviour. SendPostRequest builds an HttpPostRequestData, and SendRequest gates
 * it on login state, optionally encrypts the body, retries on failures and timeouts, then reads
 * the server's JSON envelope. An encrypted response payload is decrypted before being wrapped in
 * HttpPostResponseData. That constructor also tracks consecutive bad encrypted replies and drops
 * the shared HashData key after three. GlobalPostData supplies the identity package appended to
 * unencrypted bodies, rebuilding it only when the token, cloud id or username changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Text;
using Newtonsoft.Json;

public class HttpWebRequestSender : MonoBehaviour
{

    private static HttpWebRequestSender m_Instance;

    /// <summary>
    /// The getter creates a new GameObject carrying this component when no instance has been
    /// recorded yet, so the first access anywhere makes the sender.
    /// </summary>
    public static HttpWebRequestSender Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameObject("HttpWebRequestSender").AddComponent<HttpWebRequestSender>();
            }
            return m_Instance;
        }

        private set
        {
            m_Instance = value;
        }
    }

    /// <summary>
    /// The server address comes from the GAME_SERVER_URL environment variable if set; each request
    /// URL is this base with the caller's path appended.
    /// </summary>
    private string BaseUrl = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://www.studio.example/shadowracer/";

  
    /// <summary>
    /// Cleared when a request fails with a Java network or EOF error, and set again on any
    /// successful response.
    /// </summary>
    public static bool IsInternetAvailable = true;

    /// <summary>
    /// Number of attempts per request, counting the first one.
    /// </summary>
    public static int RetryCount = 3;
    /// <summary>
    /// In milliseconds; SendRequest divides by 1000, so 7000 gives a 7 second wait per attempt.
    /// </summary>
    public const int DefaultTimeOut = 7000;

    /// <summary>
    /// Endpoint names that may be called before login; SendRequest compares them with the last path
    /// segment of the URL.
    /// </summary>
    private string[] loginIgnoreList = new string[] { "version", "getLoginMethod", "createnewkey", "getnews", "login", "changeUsername" };
    /// <summary>
    /// Unscaled time at which the current attempt started, used for the timeout check.
    /// </summary>
    float StartTime;
    void Awake()
    {
        // Keeps the sender and its running coroutines alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Returns the encrypted body as UTF-8 bytes, or a two-byte zeroed array when HashData holds no
    /// key.
    /// </summary>
    private static byte[] EncryptPostData(byte[] postData)
    {
        if (!string.IsNullOrEmpty(HashData.Instance.Key))
        {
            // The user identity passed to encryption is the username when login method 0 is
            // active, otherwise the login token.
            string user = GetLoginMetod.method == 0 ? GameManager.Instance.UserName : DormevoLogin.Token;
            byte[] Data = System.Text.Encoding.UTF8.GetBytes(SecurityHelper.EncryptRequestData(user, HashData.Instance.Key, HashData.Instance.GetCounter(), postData));
            // The counter is advanced only after it has been used, so each encrypted request
            // carries a new value.
            HashData.Instance.IncCounter();
            return Data;
        }
        else
            return new byte[2];
    }


    /// <summary>
    /// For unencrypted requests the identity package is appended as a form field, with "&amp;"
    /// added first when the body already has a field; for example "a=1" becomes
    /// "a=1&amp;package=...". Encrypted bodies are sent as given and encrypted later in
    /// SendRequest.
    /// </summary>
    public void SendPostRequest(string URL, string PostData, OnHttpWebRequestComplete OnComplete, bool silent = false, bool shallEncrypt = true, int timeOut = DefaultTimeOut)
    {
        // Starts key retrieval before queuing; encrypted sends wait in SendRequest while
        // UserRegister.IsGettingKey is true.
        UserRegister.getKey();
        if (PostData.Contains("=") && !shallEncrypt)
        {
            PostData += "&";
        }
        if (!shallEncrypt)
        {
            PostData += "package=" + GlobalPostData.GetData();
        }
        HttpPostRequestData data = new HttpPostRequestData(BaseUrl + URL, System.Text.Encoding.UTF8.GetBytes(PostData), OnComplete, silent, shallEncrypt, timeOut);
        StartCoroutine(SendRequest(data));
    }

    /// <summary>
    /// Runs up to RetryCount attempts, polling the WWW once per frame until it finishes or times
    /// out. The callback runs at most once, with OK, BadRequest or RequestTimeout.
    /// </summary>
    IEnumerator SendRequest(HttpPostRequestData data)
    {
        // Before login, only endpoints in loginIgnoreList go out; for example ".../getnews" is
        // allowed, while any other name gets an immediate BadRequest "Not Login" reply.
        if (DormevoLogin.IsLogined == false)
        {
            string[] tmp = data.URL.Split('/');
            string lastUrl = tmp[tmp.Length - 1];
            if (System.Array.IndexOf(loginIgnoreList, lastUrl) == -1)
            {
                if (data.OnComplete != null)
                    data.OnComplete(new HttpPostResponseData(HttpStatusCode.BadRequest, "Not Login", data.OnComplete, data.Encrypted));
                yield break;
            }
        }
        GameObject connectingUI = null;
        if (!data.Silent)
        {
            // The connecting overlay is shown only for non-silent requests and destroyed on every
            // path that reports a final result.
            connectingUI = Instantiate(Resources.Load("Prefabs/ConnectingUI")) as GameObject;
        }

        for (int i = 0; i < RetryCount; i++)
        {
            WWW w = null;
            if (data.Encrypted)
            {
                // Encryption is redone on each attempt, so every retry uses the current key and a
                // fresh counter value.
                while (UserRegister.IsGettingKey)
                    yield return null;
                data.EncryptedData = EncryptPostData(data.PostData);
                // The GAMEVERSION header is "shadow" for the Iran region and
                // "shadow-international" otherwise.
                w = new WWW(data.URL, data.EncryptedData, new Dictionary<string, string>() { { "GAMEVERSION", (CarsDataCollection.Region == ZenvoTor.Region.Iran ? "shadow" : "shadow-international") } });
            }
            else
                w = new WWW(data.URL, data.PostData, new Dictionary<string, string>() { { "GAMEVERSION", (CarsDataCollection.Region == ZenvoTor.Region.Iran ? "shadow" : "shadow-international") } });

            StartTime = Time.unscaledTime;
            while (true)
            {
                yield return null;


                // Completion is only acted on when a callback exists.
                if (w.isDone && data.OnComplete != null)
                {
                    if (w.error != null)
                    {
                        // On the final attempt the error is reported to the caller and the
                        // coroutine ends.
                        if (i == RetryCount - 1)
                        {
                            if (connectingUI != null) Destroy(connectingUI);
                            Debug.LogError(w.error + " URL: " + data.URL + " error: " + w.text);
                            if (data.OnComplete.Target == null || data.OnComplete.Target.ToString() != "null")
                                data.OnComplete(new HttpPostResponseData(HttpStatusCode.BadRequest, w.error, data.OnComplete, data.Encrypted));
                            else
                                Debug.Log("Delegation Object null exception handled");
                            yield break;
                        }
                        else
                        {
                            Debug.LogError(w.error + " URL: " + data.URL + " error: " + w.text);
                            // A 500 or Java network error sets i to the last attempt and continues
                            // the inner polling loop; on the next frame the same finished WWW hits
                            // the final-attempt branch, so no further request is sent.
                            if (w.error.Contains("500"))
                            {
                                i = RetryCount - 1;
                                continue;
                            }
                            if ((w.error.Contains("java.io.EOFException") || w.error.Contains("java.net")))
                            {
                                i = RetryCount - 1;
                                HttpWebRequestSender.IsInternetAvailable = false;
                                continue;
                            }
                            // Other errors wait one second and leave the polling loop, so the for
                            // loop starts the next attempt.
                            yield return new WaitForSeconds(1f);
                            break;
                        }
                    }
                    else
                    {
                        HttpWebRequestSender.IsInternetAvailable = true;
                        if (connectingUI != null) Destroy(connectingUI);

                        // The response body is parsed as an envelope whose data field carries the
                        // real payload as a string.
                        ServerReqResponse serverResp = JsonConvert.DeserializeObject<ServerReqResponse>(w.text);
                        // The "error", "token_expired" and "ban" statuses each end the request
                        // without calling the callback.
                        if (serverResp.status == "error")
                        {
                            Debug.LogError(data.URL + "\r\n" + serverResp.message);
                            yield break;
                        }
                        if (serverResp.status == "token_expired")
                        {
                            LevelChange.LoadLevelAsync("ForceLogout", new Dictionary<string, object>() { { "FatalError", "FORCE_LOGOUT" } }, false, false);
                            yield break;
                        }
                        if (serverResp.status == "ban")
                        {
                            UserManager.Instance.userProfile.isBanned = true;
                            yield break;
                        }
                        // When display is set, the message is shown; with empty or "null" data,
                        // pressing the box button quits the application and the callback is not
                        // called.
                        if (serverResp.display)
                        {
                            EzMessageBox msg = EzMessageBox.Show(serverResp.message);
                            if (string.IsNullOrEmpty(serverResp.data) || serverResp.data.ToLower() == "null")
                            {
                                msg.OnResult = btn =>
                                {
                                    Debug.unityLogger.Log("Quit");
                                    Application.Quit();
                                };

                                yield break;
                            }
                        }

                        // A payload of exactly {"error":1} is treated as a key failure instead of
                        // a result.
                        if (serverResp.data != "{\"error\":1}")
                        {
                            string res = serverResp.data;
                            // A payload holding both "iv" and "enc" keys is treated as encrypted:
                            // enc is Base64-decoded and decrypted with the current key, using the
                            // UTF-8 bytes of iv.
                            if (res.IndexOf("\"iv\":") != -1 && res.IndexOf("\"enc\":") != -1)
                            {
                                //Response was Encrypted, Now Decrypt
                                Dictionary<string, string> encryptedResponse = JsonConvert.DeserializeObject<Dictionary<string, string>>(res);
                                byte[] rawData = Convert.FromBase64String(encryptedResponse["enc"]);
                                byte[] decryptedData = SecurityHelper.Decrypt(rawData, Encoding.UTF8.GetBytes(HashData.Instance.Key), Encoding.UTF8.GetBytes(encryptedResponse["iv"]));
                                res = Encoding.UTF8.GetString(decryptedData);
                            }

                            HttpPostResponseData resp = new HttpPostResponseData(HttpStatusCode.OK, res, data.OnComplete, data.Encrypted);

                            // The callback is skipped when it has a target whose string form is
                            // "null"; static callbacks have no target and always run.
                            if (data.OnComplete.Target == null || data.OnComplete.Target.ToString() != "null")
                                data.OnComplete(resp);
                            else
                                Debug.Log("Delegation Object null exception handled");

                            yield break;
                        }
                        // Removes the key and requests a new one, then decrements i so that this
                        // retry does not use up an attempt.
                        Debug.LogError("{\"error\":1} URL: " + data.URL);
                        HashData.Instance.removeKey();
                        UserRegister.getKey();
                        yield return new WaitForSeconds(1f);
                        i--;
                        break;
                    }
                }
                else if (!w.isDone && Time.unscaledTime - StartTime > (data.TimeOut / 1000f))
                {
                    // A timeout on the last attempt undoes one counter step and reports
                    // RequestTimeout; earlier timeouts start the next attempt straight away.
                    if (i == RetryCount - 1)
                    {
                        if (connectingUI != null) Destroy(connectingUI);
                        Debug.LogError("TimeOut URL: " + data.URL);
                        HashData.Instance.DecCounter();

                        if (data.OnComplete != null)
                        {
                            if (data.OnComplete.Target == null || data.OnComplete.Target.ToString() != "null")
                                data.OnComplete(new HttpPostResponseData(HttpStatusCode.RequestTimeout, w.error, data.OnComplete, data.Encrypted));
                            else
                                Debug.Log("Delegation Object null exception handled");
                        }
                        yield break;
                    }
                    else
                    {
                        Debug.LogError("TimeOut URL: " + data.URL);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a coroutine that fetches an image URL and hands the result to OnSuccess.
    /// </summary>
    public void DownloadTexture(string URL, Action<Texture2D> OnSuccess)
    {
        StartCoroutine(DownloadingTexture(URL, OnSuccess));
    }

    IEnumerator DownloadingTexture(string URL, Action<Texture2D> OnSuccess)
    {
        WWW www = new WWW(URL);
        yield return www;
        // OnSuccess runs only when the download had no error; failures are silent.
        if (string.IsNullOrEmpty(www.error) && OnSuccess != null)
        {
            if (OnSuccess.Target == null || OnSuccess.Target.ToString() != "null")
                OnSuccess(www.textureNonReadable);
            else
                Debug.Log("Delegation Object null exception handled");
        }
    }

}
/// <summary>
/// JSON envelope returned by the server; data holds the payload as a string, which may itself be
/// encrypted JSON.
/// </summary>
public class ServerReqResponse
{
    public string data;
    public string status;
    public string message;
    public bool display;
}
/// <summary>
/// Builds and caches the JSON identity package of username, cloud id, version, market, bundle
/// identifier and token.
/// </summary>
public static class GlobalPostData
{

    private static string Data;
    private static string LastdeviceId;
    private static string LastcLoudId;
    private static string LastToken;
    public static string GetData()
    {
        // The cached string is rebuilt when the token, cloud id or username differs from the
        // values last used, and on every call while the token is empty.
        if (LastToken != DormevoLogin.Token || string.IsNullOrEmpty(LastToken) ||
            LastcLoudId != Social.localUser.id || LastdeviceId != GameManager.Instance.UserName)
        {
            LastToken = DormevoLogin.Token;
            LastcLoudId = Social.localUser.id;
            LastdeviceId = GameManager.Instance.UserName;
            Data = "{\"username\":\"" + GameManager.Instance.UserName + "\"," +
                    "\"cloudId\":\"" + Social.localUser.id + "\"," +
                    "\"version\":\"" + VersionCheck.Version + "\"," +
                    "\"market\":\"" + VersionCheck.marketName + "\"," +
                    "\"bundleIdentifier\":\"" + Application.identifier + "\"," +
                     "\"token\":\"" + DormevoLogin.Token + "\"}";
        }
        // Logs when the login flag is set but the token is empty.
        if (string.IsNullOrEmpty(DormevoLogin.Token)&&DormevoLogin.IsLogined)
        {
            Debug.LogError("#### Why ??? DormevoLogin.IsLogined:" + DormevoLogin.IsLogined);
        }
        return Data;
    }
}

/// <summary>
/// Holds one request's settings, plus the encrypted body that SendRequest stores on each attempt.
/// </summary>
public class HttpPostRequestData
{
    public string URL;
    public byte[] PostData;
    public byte[] EncryptedData;
    public OnHttpWebRequestComplete OnComplete;
    public bool Silent;
    public bool Encrypted;
    public int TimeOut;
    public HttpPostRequestData(string url, byte[] postData, OnHttpWebRequestComplete OnCompleteMethod, bool silent, bool encrypt, int timeOut)
    {
        URL = url;
        PostData = postData;
        OnComplete = OnCompleteMethod;
        Silent = silent;
        Encrypted = encrypt;
        TimeOut = timeOut;
    }


}

/// <summary>
/// Wraps a result for the callback and, as a side effect, updates the shared error count and
/// HashData state.
/// </summary>
public class HttpPostResponseData
{
    public ResponseStatusCode StatusCode;
    public string Response;
    public OnHttpWebRequestComplete OnComplete;
    public HttpPostResponseData(HttpStatusCode statusCode, string response, OnHttpWebRequestComplete OnCompleteMethod, bool encrypted = false)
    {
        StatusCode = statusCode;
        Response = response;
        OnComplete = OnCompleteMethod;
        try
        {
            if (statusCode == HttpStatusCode.OK)
            {
                // For encrypted OK replies, text containing "ok" counts as good; the error count
                // is reset only once it has passed 2.
                if (encrypted && response.IndexOf("ok") != -1)
                {
                    if (MenusData.Instance.errorCount > 2)
                        MenusData.Instance.errorCount = 0;
                    HashData.Instance.MessageRecived();
                }
                else if ((encrypted && response.IndexOf("ok") == -1))
                {
                    // Each encrypted OK reply without "ok" increments the count; the third in a
                    // row, with count 3, removes the key.
                    MenusData.Instance.errorCount++;
                    HashData.Instance.MessageRecived();
                    if (MenusData.Instance.errorCount > 2)
                        HashData.Instance.removeKey();

                }
            }
        }
        catch
        {
            // Any exception in this bookkeeping removes the key and saves the menu data.
            HashData.Instance.removeKey();
            MenusData.Instance.SaveDataToFile();
        }

    }
}
