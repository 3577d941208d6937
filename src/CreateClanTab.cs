/*
 * Drives the clan creation form. It checks the trimmed name and the local gem count, then posts
 * the name, an optional description, a flag index and a trophy requirement to the server. On
 * success it applies the returned clan to the local profile. The creating flag blocks repeat
 * submissions until the response callback runs. The trophy requirement follows a stepped slider,
 * and the flag is picked at random in Start or chosen from a popup grid built from the flag
 * database.
 */
using SimpleJSON;
using System;
using UnityEngine;

public class CreateClanTab : MonoBehaviour
{
    /// <summary>
    /// Checked against the local gem count before sending, and taken off only when the server's
    /// answer holds the new clan.
    /// </summary>
    const int REQUIRED_GEM = 20;
    public MenuControlBase JoinedAClanMenu;
    public UIInput EditName;
    public UIInput EditDesc;
    public UILabel requiredLabel;
    public UISlider requiredSlider;
    /// <summary>
    /// Index into ClanFlagDB.Instance.Flags, sent as the flag parameter.
    /// </summary>
    public safeInt flag = (safeInt)0;
    [Space]
    public UIGrid grid;
    public GameObject chooseFlagPopUp;
    public GameObject flagPrefab;
    public UITexture flagPreview;
    public Color GemColor;

    /// <summary>
    /// Always a multiple of TROPHY_STEP, set by sliderChanged; it stays 0 until the slider moves.
    /// </summary>
    protected safeInt requiredTrophy = (safeInt)0;
    protected const int TROPHY_STEP = 500;

    /// <summary>
    /// Set just before the request is sent and cleared at the top of OnCreateResp, whatever the
    /// status.
    /// </summary>
    bool creating = false;

    protected virtual void Start()
    {
        requiredSlider.onChange.Add(new EventDelegate(sliderChanged));
        requiredLabel.text = requiredTrophy.ToString();
        UpdateFlag(UnityEngine.Random.Range(0, ClanFlagDB.Instance.Flags.Length));
    }

    public virtual void OnCreateButton()
    {
        if (creating) return;
        // Trimming rejects names made only of spaces; the empty check comes before the
        // three-character minimum so each case shows its own message.
        if (string.IsNullOrEmpty(EditName.value.Trim()))
        {
            EzMessageBox.Show(Localization.Get("TEAM_NAME_ERROR"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly, "error");
            return;
        }

        if (EditName.value.Trim().Length < 3)
        {
            EzMessageBox.Show(Localization.Get("TEAM_NAME_ERROR2"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly, "error");
            return;
        }

        // This only checks the count; gems are deducted in OnCreateResp after the server confirms.
        if (UserResource.Instance.GemCount < REQUIRED_GEM)
        {
            EzMessageBox box = EzMessageBox.Show(Localization.Get("NOTENOUGHDIAMOND"), Localization.Get("GEM"), GemColor, EzMessageBox.ButtonsModes.YesNo, "diamond");

            // Yes opens the gem shop. Either answer leaves creating false, so the form can be sent
            // again.
            box.OnResult = (EzMessageBox.buttons x) =>
            {
                if (x == EzMessageBox.buttons.yesButton)
                {
                    ShopMenu.Show("Gem");
                }
            };
            return;
        }

        creating = true;

        // With no description the parameter is left out of the body. Text fields are escaped with
        // Uri.EscapeDataString, while flag and trophy are numbers.
        if (string.IsNullOrEmpty(EditDesc.value))
        {
            HttpWebRequestSender.Instance.SendPostRequest("Clans/createClan",
                   "name=" + Uri.EscapeDataString(EditName.value.Trim()) + "&flag=" + flag + "&requireTrophy=" + requiredTrophy,
                   OnCreateResp,
                   false, true, timeOut: HttpWebRequestSender.DefaultTimeOut);
        }
        else
        {
            HttpWebRequestSender.Instance.SendPostRequest("Clans/createClan",
                    "name=" + Uri.EscapeDataString(EditName.value.Trim()) + "&description=" + Uri.EscapeDataString(EditDesc.value.Trim()) + "&flag=" + flag + "&requireTrophy=" + requiredTrophy,
                    OnCreateResp,
                    false, true, timeOut: HttpWebRequestSender.DefaultTimeOut);
        }
    }

    public void OnFlagButton()
    {
        // The grid is rebuilt from scratch on each open, so cells from earlier openings do not
        // pile up.
        TransformHelper.ClearChildren(grid.transform);

        for (int i = 0; i < ClanFlagDB.Instance.Flags.Length; i++)
        {
            GameObject obj = GameObject.Instantiate(flagPrefab);
            obj.transform.SetParent(grid.transform);
            obj.transform.localScale = Vector3.one;
            obj.GetComponentInChildren<UITexture>().mainTexture = ClanFlagDB.Instance.GetFlag(i);
            // Copies the loop variable so each click handler captures its own flag index rather
            // than the final value of i.
            int index = i;

            var listener = obj.AddComponent<UIEventListener>();
            listener.onClick = (GameObject go) =>
            {
                UpdateFlag(index);
                CloseFlagPopUp();
            };
        }


        // Asks the grid to lay out the newly added children.
        grid.repositionNow = true;
        chooseFlagPopUp.SetActive(true);
    }

    public void CloseFlagPopUp()
    {
        chooseFlagPopUp.SetActive(false);
    }

    void OnCreateResp(HttpPostResponseData response)
    {
        creating = false;

        // Statuses other than OK only clear creating.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            RandomOrManualMenu.Response r = Newtonsoft.Json.JsonConvert.DeserializeObject<RandomOrManualMenu.Response>(response.Response, JsonGlobalSetting.DefaultSetting);
            // With OK status but no data, the profile and gems stay as they were and only an error
            // is shown and logged.
            if (r.data != null)
            {
                // Gems are deducted locally only here, once the response holds the new clan.
                UserResource.Instance.GemCount -= REQUIRED_GEM;
                AnalyticsIntegration.Instance.LogInGameBuy("CreateClan", "CreateClan", 10, "Gem", UserManager.Instance.userProfile.UserID.ToString());

                UserManager.Instance.userProfile.clanName = r.data.name;
                UserManager.Instance.userProfile.clanId = r.data.clan_id;
                UserManager.Instance.userProfile.clanFlag = r.data.flag;
                UserManager.Instance.userProfile.clanUserId = r.data.userclan_id;
                UserManager.Instance.userProfile.clanRole = r.data.role;
                UserManager.Instance.userProfile.clanPassword = r.data.password;
                // The profile fields, UserID included, are overwritten from the response before
                // being saved to file.
                UserManager.Instance.userProfile.UserID = r.data.user_id;

                GameManager.Instance.RealtimeNetworkState.myClan = new TeamCard.Data(r.data.clan_id, r.data.flag, r.data.name,
                 r.data.description, r.data.member, r.data.trophy, r.data.require_trophy, r.data.password, 0);

                UserManager.Instance.SaveToFile();

                // Closes the enclosing menu before the joined-clan menu is shown.
                GetComponentInParent<MenuControlBase>().Close();

                if (RealTimeNetworkManager.Instance != null)
                {
                    RealTimeNetworkManager.Instance.RefreshPlayerProperties();
                }

                if (JoinedAClanMenu != null)
                {
                    JoinedAClanMenu.Show();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(r.message))
                {
                    EzMessageBox.Show(string.Format(Localization.Get("INTERNAL_ERROR"), r.message), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly);
                }
                Debug.unityLogger.LogError("Clan", "This should not happen! data for clean creating response is null");
            }
            Debug.Log(response.Response);
        }
    }

    protected void sliderChanged()
    {
        // The slider value is floored to a step and scaled. For example, a value of 0.5 with 10
        // steps gives step 5, or 2500 trophies.
        int currentStep = Mathf.FloorToInt(requiredSlider.value * requiredSlider.numberOfSteps);
        requiredTrophy = (safeInt)(currentStep * TROPHY_STEP);
        requiredLabel.text = requiredTrophy.ToString();
    }

    protected void UpdateFlag(int newFlag)
    {
        flag = (safeInt)newFlag;
        // The preview texture is refreshed from the flag database each time the index changes.
        flagPreview.mainTexture = ClanFlagDB.Instance.GetFlag(flag);
    }
}
