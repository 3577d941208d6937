/*
 * Lets the player edit an existing clan: SetData fills the inherited name, description, flag and
 * required-trophy controls from a clan's data, and the create button sends the edited values to
 * the server. On a successful reply the same clan data object is updated in place, the player's
 * saved profile gets the new name and flag, and the enclosing menu closes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System;

public class EditClanTab : CreateClanTab
{
    TeamCard.Data clanData;

    public void SetData(TeamCard.Data clanData)
    {
        this.clanData = clanData;

        EditName.Set(clanData.teamName, true);
        EditDesc.Set(clanData.teamDesc, true);

        UpdateFlag(clanData.flag);
        
		// Turns the trophy requirement into a slider fraction: it is divided by TROPHY_STEP to get
		// a step count, then by the slider's number of steps.
		requiredSlider.value = (float)(int)clanData.requiredThrophies / TROPHY_STEP / requiredSlider.numberOfSteps;
        sliderChanged();
    }


    protected override void Start()
    {
        requiredSlider.onChange.Add(new EventDelegate(sliderChanged));
        requiredLabel.text = requiredTrophy.ToString();
    }


    public override void OnCreateButton()
    {
        if (string.IsNullOrEmpty(EditName.value.Trim()))
        {
            EzMessageBox.Show(Localization.Get("TEAM_NAME_ERROR"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly, "error", null, null, string.Empty);
            return;
        }
        // Names are checked after trimming, so "  ab  " fails here with a length of 2.
        if (EditName.value.Trim().Length < 3)
        {
            EzMessageBox.Show(Localization.Get("TEAM_NAME_ERROR2"), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly, "error", null, null, string.Empty);
            return;
        }


        new EditClanRequest((HttpStatusCode code, Dictionary<string, string> resp) => 
        {
            if(code == HttpStatusCode.OK)
            {
                if (resp.ContainsKey("ok") && resp["ok"] == "1")
                {
                    // Local fields change only after the server confirms. clanData is the object
                    // passed to SetData, so whoever passed it in sees these edits too.
                    clanData.flag = (int)flag;
                    clanData.teamName = EditName.value;
                    clanData.teamDesc = EditDesc.value;
                    clanData.requiredThrophies = requiredTrophy;

                    UserManager.Instance.userProfile.clanName = clanData.teamName;
                    UserManager.Instance.userProfile.clanFlag = clanData.flag;
                    UserManager.Instance.SaveToFile(false);

                    GetComponentInParent<MenuControlBase>().Close(false);
                }
                else if(resp.ContainsKey("error") && resp.ContainsKey("message"))
                    EzMessageBox.Show(string.Format(Localization.Get("INTERNAL_ERROR"), resp["message"]), Localization.Get("ERROR"), EzMessageBox.ButtonsModes.OkOnly, string.Empty, null, null, string.Empty);
            }
        })
            .SetData(UserManager.Instance.userProfile.UserID , clanData.clanId , EditName.value.Trim() , EditDesc.value.Trim() , (int)flag , (int)requiredTrophy)
            .Fire(true, false , HttpWebRequestSender.DefaultTimeOut);
    }
}
