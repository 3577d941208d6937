/*
 * Runs the startup login chain behind the splash screen. OnEnable starts the service API, raises
 * the splash lock, reads the installed Android versionCode, starts the first login and begins
 * waiting for the push service id. When that first login completes, whatever its outcome,
 * VasAuthenticate sends a force-update check and a "fullapk" message request. A newer server
 * version shows an update prompt. Otherwise, or on a failed check, the player is authenticated by
 * IMEI and push id, and the result shows either the main panel or the login page. Relase then
 * lowers the lock.
 */
using System.Collections;
using UnityEngine;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;
using GameAnalyticsSDK;

public class ChooseLoginMethod : MonoBehaviour
{
    public VASLoginPage vASLoginPage;
    public MenuControlBase mainPanel;
    public GameObject Requests;

    /// <summary>
    /// Application id passed to Init and to every Vas3gApi request below.
    /// </summary>
    public const string pq = "YOUR_VAS3G_APP_ID";

    public static string OneSignalId;
    /// <summary>
    /// Filled from the "fullapk" message result in ResultCallBack.
    /// </summary>
    public static string FullLinkURL;
    /// <summary>
    /// Set before each request that needs it, by VasAuthenticate and again by
    /// callForAuthuntication.
    /// </summary>
    public static string IMEI
    {
        get;
        private set;
    }

    Scripts.Vas3G.Entity.Vas3gService AuthenticationResult;
    Scripts.Vas3G.Entity.Result MessageResult;
    bool HasAuthenticationResult = false;
    bool MessageHasResult = false;
    public ChooseLoginMethod Login;
    Scripts.Vas3G.Entity.ApplicationForceUpdate applicationForceUpdate;
    /// <summary>
    /// Filled by BundleVersion in OnEnable and compared with the server's VersionCode.
    /// </summary>
    int CurrentVersion;
    /// <summary>
    /// Raises the splash lock here; it is lowered only in Relase, which runs after authentication
    /// answers or fails, so a forced update leaves the splash locked.
    /// </summary>
    void OnEnable()
    {
        Vas3gApi.Init(pq);
        SplashController.LockLevel++;
        Debug.Log("lock ++++++++++++++++++++++++++++ enable");

        // BundleVersion runs synchronously before the login chain starts, so CurrentVersion is set
        // before any force-update callback reads it.
        BundleVersion();
        GameAnalytics.Initialize();
        DormevoLoginMethod();

        GerPusheId();

    }

    /// <summary>
    /// Wait for Pushe to Initialize
    /// </summary>
    private IEnumerator WaitForPusheInit()
    {
        while (!Pushe.PusheIsInitialized())
        {
            yield return null;
        }

        PlayerPrefs.SetString("PusheId", Pushe.GetPusheId());
        Debug.Log("pushe ID " + PlayerPrefs.GetString("PusheId"));
    }
    void GerPusheId()
    {
        Debug.Log("Pushe get id start , we wait if pushe Init is done");

        // StartCoroutine returns at the coroutine's first yield, so the next log line can run
        // before the id has been stored.
        StartCoroutine(WaitForPusheInit());
        Debug.Log("Pushe init done and we get id ");
    }



    void DormevoLoginMethod()
    {

        GameAnalytics.NewDesignEvent("EV:Splash", 1);
        Debug.Log("1111111111111111111111111111111111111111111");
        // The handler is attached before Login is called, so a completion raised during Login is
        // still received.
        DormevoLogin.OnLoginCompleted += NoaloginResult;
        DormevoLogin.Login();
    }

    /// <summary>
    /// The success flag is not checked, so VAS authentication goes ahead whether or not the first
    /// login succeeded.
    /// </summary>
    void NoaloginResult(bool success)
    {
        VasAuthenticate();
    }
    public void VasAuthenticate()
    {
        IMEI = VASLoginPage.GetIMEI();
        Debug.Log("VASLOGIN " + "IsForceUpdateAsync " + IMEI + "  " + pq);
        // The two requests are sent back to back and answer independently. Only the force-update
        // path continues on to authentication.
        Vas3gApi.NeedsForceUpdate(this, IMEI, pq, CallForceUpdateAction, ForceUpdateErrorCallback);

        // The message result only fills FullLinkURL; its error path goes to ErrorCallback, which
        // ends the flow there.
        Vas3gApi.GetMessage(this, IMEI, "fullapk", pq, ResultCallBack, ErrorCallback);
    }
    void ResultCallBack(Scripts.Vas3G.Entity.Result result)
    {
        MessageHasResult = true;
        MessageResult = result;

        FullLinkURL = MessageResult.Message;
        Debug.Log("full update link" + FullLinkURL);
    }

    private void CallForceUpdateAction(bool needsForce, Scripts.Vas3G.Entity.ApplicationForceUpdate applicationForceUpdate)
    {

        Debug.Log("VASLOGIN " + "CallForceUpdateAction " + "GetCode:" + applicationForceUpdate.Code + " IsForce:" + applicationForceUpdate.Force + " GetUrl:" + applicationForceUpdate.Url + " GetVersionCode():" + applicationForceUpdate.Code);
        this.applicationForceUpdate = applicationForceUpdate;
        Debug.Log(VersionCheck.BundleVersion);
        if (applicationForceUpdate.Success)
        {
            Debug.Log("version check for update " + applicationForceUpdate.VersionCode + ">" + VersionCheck.BundleVersion);
            // The update prompt appears only when the server's code is strictly greater. For
            // example, server 12 against installed 11 shows the prompt, while 11 against 11 goes
            // on to authentication.
            if (applicationForceUpdate.VersionCode > CurrentVersion)
            {
                var Message = EzMessageBox.Show(Localization.Get("FORCE_UPDATE_DESC"), Localization.Get("NEWVERSION"), EzMessageBox.ButtonsModes.OkOnly, string.Empty, null, null, "");
                // Only the OK button opens the update URL and quits. On this path authentication
                // never runs, so the splash lock stays raised.
                Message.OnResult = (buttn) =>
                {
                    if (buttn == EzMessageBox.buttons.okButton)
                    {
                        Application.OpenURL(applicationForceUpdate.Url);
                        Application.Quit();
                    }
                };
            }
            else
            {
                callForAuthuntication();
            }
        }
        else
        {
            // A check that does not report Success is treated as needing no update.
            callForAuthuntication();
        }


    }
    private void callForAuthuntication()
    {



        IMEI = VASLoginPage.GetIMEI();
        Debug.Log("VASLOGIN " + "AuthenticateAsync " + IMEI + " " + PlayerPrefs.GetString("PusheId") + " " + pq);

        // The push id is read from PlayerPrefs at this moment, so it is whatever WaitForPusheInit
        // has saved by then.
        Vas3gApi.Authenticate(this, IMEI, PlayerPrefs.GetString("PusheId"), pq, CallAuthenticateAction, AuthenticateErrorCallback);

    }
    private void CallAuthenticateAction(bool isAuthenticated, Scripts.Vas3G.Entity.Vas3gService vas3gService)
    {
        Debug.Log("VASLOGIN " + "IsAuthenticated:" + isAuthenticated + " GetMessage:" + vas3gService.Message + " Error:" + vas3gService.Error);

        AuthenticationResult = vas3gService;
        HasAuthenticationResult = true;

        if (AuthenticationResult.Authenticated)
        {
            // An empty phone number only logs an error. Any number stored earlier stays in
            // PlayerPrefs, and the main panel is still shown.
            if (string.IsNullOrEmpty(AuthenticationResult.PhoneNumber))
            {
                Debug.LogError("VASLOGIN phoneNumber is empty in AuthenticateAction result");
               
            }

            else
            {
                PlayerPrefs.SetString("phoneNumber", AuthenticationResult.PhoneNumber);
            }

            Debug.Log("our phone nuber is :D " + PlayerPrefs.GetString("phoneNumber"));
            PlayerPrefs.Save();

            mainPanel.Show();
        }
        else
        {
            vASLoginPage.Show();
        }
        // Relase runs for both outcomes, so the lock raised in OnEnable is balanced whether or not
        // the player is authenticated.
        StartCoroutine(Relase());
    }


    /// <summary>
    /// Activates Requests, waits one frame, and only then decrements the lock.
    /// </summary>
    public IEnumerator Relase()
    {
        Requests.SetActive(true);
        yield return null;
        SplashController.LockLevel--;
        Debug.Log("lock ---------------------------------------- relase");
    }

    /// <summary>
    /// Generic, so the same method fits the error callback of each request type. A null result
    /// returns at once.
    /// </summary>
    void ErrorCallback<T>(T res)
    {
       
        if (res == null)
        {
            return;
        }

        var result = res as Result;
       
    }

    /// <summary>
    /// A failed force-update check falls through to authentication, the same as a result with no
    /// newer version.
    /// </summary>
    private void ForceUpdateErrorCallback<T>(T res)
    {
        ErrorCallback(res);
        callForAuthuntication();
    }

    /// <summary>
    /// A failed authentication ends like an unauthenticated result: the login page is shown and the
    /// lock is released.
    /// </summary>
    private void AuthenticateErrorCallback<T>(T res)
    {
        ErrorCallback(res);
        vASLoginPage.Show();
        StartCoroutine(Relase());
    }

     /// <summary>
     /// Reads versionCode through Android's Java API (current activity, then package manager, then
     /// package info for this app), so this only works in an Android player.
     /// </summary>
     void BundleVersion()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", Application.identifier, 0);
        CurrentVersion = packageInfo.Get<int>("versionCode");
        Debug.Log("versionCode:" + packageInfo.Get<int>("versionCode"));
    }
   

}
