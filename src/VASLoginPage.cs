/*
 * Drives phone-number sign-up through a one-time code. Start loads a registration message into
 * PopUpText, and GetOtpcode saves the number and requests a code. A successful request swaps to
 * the code panel and starts an SMS listener that fills CodeInput. OnLoginButton sends the code for
 * confirmation; success closes the page, undoes the SplashController.LockLevel increment made in
 * OnEnable and logs registration events. Each request shows a loading prefab that its callbacks
 * destroy.
 */
using System;
using Scripts.Vas3G.Entity;
using UnityEngine;
using Vectrosity;
using Debug = UnityEngine.Debug;
using Scripts.Vas3G;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using ZenvoTor.Sms;

public class VASLoginPage : MenuControlBase
{
    public UIInput CodeInput;
    public UIInput PhoneNumber;

    public GameObject PhonePanle;
    public GameObject CodePanel;

    /// <summary>
    /// hasResult and participantActivation are set together by CallActivateAction.
    /// </summary>
    bool hasResult;
    bool hasError;
    bool hasBannerText;
    bool hasImage;
    ParticipantActivation participantActivation;
    Result result;
    Coroutine waiteResult;
    /// <summary>
    /// Loading overlay created for each request; the success callbacks destroy it directly, and the
    /// error callbacks only when it is not null.
    /// </summary>
    GameObject loading;
    public UILabel PopUpText;

    /// <summary>
    /// Static, so once a non-empty device ID is read it is shared by every page for the rest of the
    /// run; an empty read fails the IsNullOrEmpty check, so the lookup and its error box repeat on
    /// the next call.
    /// </summary>
    static string cacheIMEI;

    void Start(){
		// Fetches the message keyed reg_message; the success callback puts its text into
		// PopUpText.
		Vas3gApi.GetMessage(this,GetIMEI(),"reg_message","YOUR_API_KEY",VasGetMessageCallBack,GetMessageErrorCallback);
    }

    void GetMessageErrorCallback(Result result)
    {
        if(loading!=null){
            Destroy(loading);
        }
        Debug.LogError(string.Format("GetMessageErrorCallback: code:{0} error:{1} message:{2}",result.Code,result.Error,result.Message));
    }

    void VasGetMessageErrorCalBack(Result result)
    {
        Debug.Log("VasGetMessage Error CallBack  "+result.Error);
        Debug.Log("redult of message :"+result.Message);

        this.result=result;

        PopUpText.text=result.Message;

            Debug.Log("Hase Image is false and we go out");

        hasBannerText=false;

        hasBannerText=true;
    }

    void VasGetMessageCallBack(Result result)
    {
        Debug.Log("redult of message :"+result.Message);
        this.result=result;

        PopUpText.text=result.Message;

            Debug.Log("Hase Image is false and we go out");
    }

    public void GetOtpcode()
    {
        loading = (GameObject)Instantiate(Resources.Load("Prefabs/ConnectingUI"));
        string imei=GetIMEI();

            PlayerPrefs.SetString("phoneNumber",PhoneNumber.value);
            PlayerPrefs.Save();

        // The number is stored under phoneNumber before the request, so it is kept even if the
        // request fails; the stored PusheId preference goes in the oneSignalId position.
        Vas3gApi.GetOTPCode(this,PhoneNumber.value,imei,PlayerPrefs.GetString("PusheId"),"YOUR_API_KEY",GetOtpCodeCallBack,OTPCodeErrorCallback);
    }

    void OTPCodeErrorCallback(Result result)
    {
        if(loading!=null){
            Destroy(loading);
        }
        Debug.LogError(string.Format("OTPCodeErrorCallback: code:{0} error:{1} message:{2}",result.Code,result.Error,result.Message));
        EzMessageBox.Show("شماره وارد شده معتبر نمی باشد");
    }

    void GetOtpCodeCallBack(Result result)
    {
        Debug.Log("code  :"+result.Code+"  boolain  : "+result.Success+"  message : "+result.Message);
        Destroy(loading);
        // Only code 0 counts as success; any other code, even on the success callback, shows the
        // invalid-number box.
        if(result.Code==0)
        {
            CodePanel.SetActive(true);
            PhonePanle.SetActive(false);

                // Listening starts only after a code was sent, so readSms handles the incoming
                // message.
                SmsReceiver.Instance.StartListening();

                SmsReceiver.Instance.OnSmsReceived += readSms;
        }

        else
        {
            EzMessageBox.Show("شماره وارد شده معتبر نمی باشد");
        }
    }

    /// <summary>
    /// Takes the four characters right after the first colon of the SMS body: for "code:4821 ok",
    /// pos is 4 and Substring(5, 4) gives "4821". With no colon, IndexOf returns -1 and the first
    /// four characters are taken; with fewer than four characters after the colon, Substring throws
    /// and the catch logs instead of filling CodeInput.
    /// </summary>
    public  void readSms(string s, string d)
    {
        Debug.Log("debug sms number : " + s);
        Debug.Log("debug sms text : " + d);
        try
        {
            var pos = d.IndexOf(":");
            var otpCode = d.Substring(pos + 1, 4);
            CodeInput.value = otpCode;
        }
        catch
        {
            Debug.Log("cant read otp code from sms");
        }
    }

    /// <summary>
    /// Only exceptions thrown while starting the call reach the catch, which drops the spinner;
    /// replies arrive later through the two callbacks.
    /// </summary>
    public void OnLoginButton()
    {
        
        long ticks = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds);

        try{

                loading = (GameObject)Instantiate(Resources.Load("Prefabs/ConnectingUI"));
                string imei=GetIMEI();
            Debug.Log("VASLOGIN ActivateAsync code:" + CodeInput.value +" "+imei);



                Vas3gApi.ConfirmOTP(this, PhoneNumber.value, imei, CodeInput.value,"YOUR_API_KEY",confirmOtpCallBack,ConfirmOTPErrorCallback);

        }
        catch(Exception ex){
            Destroy(loading);
            Debug.LogError(ex.Message);
        }
    }

    void ConfirmOTPErrorCallback(Result result)
    {
        if(loading!=null){
            Destroy(loading);
        }
        Debug.LogError(string.Format("ConfirmOTPErrorCallback: code:{0} error:{1} message:{2}",result.Code,result.Error,result.Message));
        EzMessageBox.Show("کد وارد شده معتبر نمی باشد");

    }

    void confirmOtpCallBack(Result result)
    {
        Destroy(loading);
        // Code 0 closes the page and decrements LockLevel to balance OnEnable, then reports
        // registration to the three analytics calls below.
        if(result.Code==0)
        {
            CodePanel.SetActive(false);
            PhonePanle.SetActive(false);
            Close(false);
            SplashController.LockLevel--;
            Debug.Log("lock --------------------------------------------- vaslogin page");
            //adjust event for register
            com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN"));

            AnalyticsIntegration.Instance.LogCustomEvent("VASRegister", null);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("e2:UserRegistered", 1f);
        }
        else
        {
            EzMessageBox.Show("کد وارد شده معتبر نمی باشد");
        }
        
    }

    private void OnEnable()
    {
        // Raised every time the page is enabled; only a successful confirmation lowers it again.
        SplashController.LockLevel++;
        Debug.Log("lock ++++++++++++++++++++++++++++++++++++++++++++++ vaslogin page");
        Tapstream.Config config = new Tapstream.Config();

        Tapstream.Create("YOUR_TAPSTREAM_ACCOUNT", "YOUR_TAPSTREAM_SECRET", config);
    }

    public void CallActivateAction(ParticipantActivation participantActivation)
    {
        Debug.Log("VASLOGIN CallActivateActionIsSuccess:" + participantActivation.Success + " " + participantActivation.Error + " " + participantActivation.Message);
        this.participantActivation = participantActivation;
        hasResult = true;
    }

    /// <summary>
    /// Returns the cached ID when present. On Android it asks TelephonyManager for the ID, using
    /// getDeviceId below API level 26 and getImei from 26 on, where getImei exists. Exceptions from
    /// the Java lookups are logged and leave the ID empty, which shows an error box and returns the
    /// empty string.
    /// </summary>
    public static string GetIMEI()
    {
        if (!string.IsNullOrEmpty(cacheIMEI)) {
            return cacheIMEI;
        }
        string deviceUDID= string.Empty;
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    using (AndroidJavaClass jc2 = new AndroidJavaClass("android.content.Context"))
                    {
                        String TELEPHONY_SERVICE = jc2.GetStatic<String>("TELEPHONY_SERVICE");
                        AndroidJavaObject telephonyManager = currentActivity.Call<AndroidJavaObject>("getSystemService", TELEPHONY_SERVICE);
                        int apiLevel = 0;
                        using (AndroidJavaClass enumClass = new AndroidJavaClass("android.os.Build$VERSION"))
                        {
                            apiLevel = enumClass.GetStatic<int>("SDK_INT");

                            Debug.Log("APILevel: " + apiLevel);
                        }

                        try
                        {
                            if (apiLevel < 26)
                            {
                                deviceUDID = telephonyManager.Call<string>("getDeviceId");
                            }
                            else
                            {
                                deviceUDID = telephonyManager.Call<string>("getImei");
                            }
                        }
                        catch(Exception e)
                        {
                            Debug.LogError(e.Message);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("" + e.ToString());
        }

        if (string.IsNullOrEmpty(deviceUDID))
        {
            EzMessageBox.Show("خطا در خواندن شناسه دستگاه. \n لطفا دسترسی های برنامه را بررسی نمایید.");
        }

        cacheIMEI = deviceUDID;
        return deviceUDID;
    }
}
