/*
 * Replaces this object's texture with a billboard image fetched from the server. Start posts the
 * store name to the billboardAds endpoint. An OK reply is parsed as JSON for a path, which is
 * downloaded and set as the main texture. A parse error is only logged and leaves the material
 * unchanged.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class BillboardAds : MonoBehaviour
{
    Material mat;

    void Start()
    {
        // Renderer.material returns this renderer's own material instance, so the new texture
        // changes only this object.
        mat = GetComponent<Renderer>().material;
        string data = "storename=" + VersionCheck.marketName;
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/billboardAds", data, OnResponse, true, false, HttpWebRequestSender.DefaultTimeOut);
    }

    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    private void OnResponse(HttpPostResponseData data)
    {
        if(data.StatusCode == System.Net.HttpStatusCode.OK)
        {
            try
            {
                Response response = JsonConvert.DeserializeObject<Response>(data.Response, JsonGlobalSetting.DefaultSetting);
                if(response != null && !string.IsNullOrEmpty(response.path))
                {
                    HttpWebRequestSender.Instance.DownloadTexture(response.path, (Texture2D tex) =>
                    {
                        // The object may be destroyed before the download finishes, so mat is
                        // checked first.
                        if(mat != null && tex != null)
                        {
                            mat.mainTexture = tex;
                        }
                    });
                }
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
    }

    private class Response
    {
        public string path;
    }
}
