/*
 * Fetches the server's login method on enable and stores it in the static method field. A non-OK
 * reply triggers another request, up to five retries. The retries are counted in a static field
 * that every instance shares and that is never reset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class GetLoginMetod : MonoBehaviour
{

    public static int method;
    private static int retryCount = 0;

    private void OnEnable()
    {
        SendReq();
    }

    private static void SendReq()
    {
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/getLoginMethod", " ", response =>
        {
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ResponseClass loginMethod = JsonConvert.DeserializeObject<ResponseClass>(response.Response);
                method = loginMethod.method;
            }
            else if (retryCount < 5)
            {
                retryCount++;
                SendReq();
            }
        }, true, false, HttpWebRequestSender.DefaultTimeOut);
    }
    [Serializable]
    public class ResponseClass
    {
        public int method;
    }
}
