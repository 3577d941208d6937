/*
 * On click, opens an sms: URI addressed to mobile_num. The message is percent-escaped so its
 * symbols survive as the body.
 */
using System;
using UnityEngine;

public class OpenSMS : MonoBehaviour
{

    public string mobile_num = "Your_Number";
    public string message = "This is a test from Unity *^#$#$((*&& Test Symbols";

    void OnClick()
    {
        string result = string.Format("sms:{0}?body={1}", mobile_num, Uri.EscapeDataString(message));
        Application.OpenURL(result);
    }


}
