/*
 * Manual test flow for the API. Start runs Init with an event string, so setup completes early.
 * The forceUpdate handler checks for a forced update and, whether that succeeds or fails, goes on
 * to authenticate. It loads scene index 1 when the service reports authenticated.
 */
using UnityEngine;
using Vectrosity;
using Debug=UnityEngine.Debug;
using Scripts.Vas3G;
using UnityEngine.UI;
using Scripts.Vas3G.Entity;

public class VasUnitTest:MonoBehaviour {

    public Text debugger;
    void Start()
    {
        Vas3gApi.Init("e1");
    }

    public void forceUpdate(){

        Vas3gApi.NeedsForceUpdate(this,VASLoginPage.GetIMEI(),null,ForceUpdateCallBack,ErrorCallback);
        debugger.text="start force Update";
    }


    void ForceUpdateCallBack (bool needsForce, ApplicationForceUpdate response)
    {
        debugger.text="force Upadte call back";

        Debug.Log("We need Update our App");
        if(response.Success)
        {
            debugger.text="force Upadte is success";

            AutAuthuntication();

        }

        else
        {
            debugger.text="force Upadte is failed";
            AutAuthuntication();
        }
    }

    public void AutAuthuntication(){


        Vas3gApi.Authenticate(this,VASLoginPage.GetIMEI(),"","",AuthunticationCallBack,ErrorCallback);
        debugger.text="AutAuthuntication is start";

    }

    void AuthunticationCallBack (bool isAuthenticated, Vas3gService vas3gService)
    {

        if (vas3gService.Authenticated) {
            Application.LoadLevel (1);
        } else {
            Debug.Log ("Authuntication Is failed try signing in");
        }
    }

    /// <summary>
    /// Generic, so one method converts to both error delegates, with T inferred from each; null
    /// replies are ignored.
    /// </summary>
    void ErrorCallback<T> (T res)
    {
        if (res == null) {
            return;
        }

        Result obj = res as Result;
    }
	
}
