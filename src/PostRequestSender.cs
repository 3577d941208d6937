/*
 * Sends PostData to URL once at Start through HttpWebRequestSender, optionally encrypted, and logs
 * the response text only on status 200.
 */
using UnityEngine;

public class PostRequestSender : MonoBehaviour {

    public string URL;
    public string PostData;
    public bool Encrypted = true;

	// Use this for initialization
	void Start () {
        HttpWebRequestSender.Instance.SendPostRequest(URL, PostData, OnResponse, false, Encrypted, HttpWebRequestSender.DefaultTimeOut);
	}

    void OnResponse(HttpPostResponseData response) {
        if (response.StatusCode == 200)
            Debug.Log(response.Response);
    }

}
