/*
 * Decides at wake-up how a user who is not signed in enters the game, and handles restoring an
 * account from the server. A signed-in user just hides this panel. A validated user without an
 * account gets a play-through ID and the GuestSignin scene, and a validated user with an account
 * starts a restore. The restore saves locally, shows a connecting overlay and syncs with the
 * server; afterSynk then closes the panel or shows a nothing-to-restore or no-internet panel.
 */
using UnityEngine;
using System.Net;
using Newtonsoft.Json;
using System.Collections.Generic;

public class SigninMenu : MonoBehaviour, IEzSaver {

    public GameObject NothingToRestorePanel;
    GameObject loading;

    /// <summary>
    /// Set true whenever Awake sends the user to guest sign-in or to restore, and set false only
    /// when the user is already signed in.
    /// </summary>
    public static bool MainMenuLocked { get; private set; }

    void Awake()
    {
        if(UserManager.Instance.IsSignedin){
            Close();
            MainMenuLocked = false;
        }
        if (CheckForHasAccount.IsValidated && !CheckForHasAccount.HasAccount && !UserManager.Instance.IsSignedin) {
            UserManager.Instance.CreatePlayThroughID();

            LevelChange.LoadLevelAsync("GuestSignin", true, true);
            MainMenuLocked = true;
        }
        else if (CheckForHasAccount.IsValidated && CheckForHasAccount.HasAccount && !UserManager.Instance.IsSignedin) {
            ResoreAccountButton();
            MainMenuLocked = true;
        }
    }

    public void NewUserButton() {
        LevelChange.LoadLevelAsync("GuestSignin", true, false);
    }

    public void ResoreAccountButton() {
        loading = (GameObject)Instantiate(Resources.Load("Prefabs/ConnectingUI"));

        UserManager.Instance.SaveToFile(true);

        FileHelper.SynkFileWithServer(afterSynk);
    }

    public void afterSynk(HttpPostResponseData Data){

        // Unity's overloaded bool check is false once this component is destroyed, so a late
        // server reply does nothing.
        if(!this)
            return;

        if (loading != null)
        {
            Destroy(loading);
        }

        if (Data.StatusCode == HttpStatusCode.OK)
        {
            var dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(Data.Response);
            // A successful reply without a "file" key is treated as nothing to restore.
            if (!dic.ContainsKey("file"))
            {
                NothingToRestorePanel.SetActive(true);
            }
            else
            {
                Close();

                if (loading != null)
                {
                    Destroy(loading);
                }
            }

        }
        else
        {
            Instantiate(Resources.Load("Prefabs/NoInternetConnectionUI"));
            if (loading != null)
            {
                Destroy(loading);
            }
        }

    }

    public void Close(){
		this.gameObject.SetActive (false); 
    }
}
