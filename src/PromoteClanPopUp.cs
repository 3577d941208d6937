/*
 * Lets the player spend gems to promote a clan for 4, 8 or 24 hours at 100, 180 or 250 gems. Show
 * stores the clan id and opens the popup. Each option button checks the local gem count, records
 * its price in current and sends a PromoteClanRequest with the hours. OnResp deducts current only
 * after an OK response, logs the purchase and closes the popup. Without enough gems, a yes/no box
 * offers the gem shop instead.
 */
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PromoteClanPopUp : MonoBehaviour
{
    long clanId;
    safeInt pendingGem;
    /// <summary>
    /// Price of the last option sent, read by OnResp to know how many gems to subtract and report.
    /// </summary>
    float current;

    public void Show(long clanId)
    {
        this.clanId = clanId;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void On4HourClick()
    {
        // The check uses only the local gem count and deducts nothing here, so a request that
        // fails costs no gems.
        if (UserResource.Instance.GemCount >= 100)
        {
            current = 100.0f;
            new PromoteClanRequest(OnResp).SetData(UserManager.Instance.userProfile.UserID, clanId, 4).Fire(true, false, HttpWebRequestSender.DefaultTimeOut);
        }
        else
        {
            EzMessageBox ezAgainstPermissionMessageBox = EzMessageBox.Show(Localization.Get("NOTENOUGHDIAMOND"), Localization.Get("GEM"), Color.green,
                   EzMessageBox.ButtonsModes.YesNo, "diamond");
            // Only the yes button opens the shop at its Gem section; any other result closes the
            // box with no action.
            ezAgainstPermissionMessageBox.OnResult = x =>
            {
                if (x != EzMessageBox.buttons.yesButton)
                {

                    return;
                }
                else
                {
                    ShopMenu.Show("Gem");
                }
            };
        }

    }

    public void On8HourClick()
    {
        if (UserResource.Instance.GemCount >= 180)
        {
            current = 180.0f;
            new PromoteClanRequest(OnResp).SetData(UserManager.Instance.userProfile.UserID, clanId, 8).Fire(true, false, HttpWebRequestSender.DefaultTimeOut);
        }
        else
        {
            EzMessageBox ezAgainstPermissionMessageBox = EzMessageBox.Show(Localization.Get("NOTENOUGHDIAMOND"), Localization.Get("GEM"), Color.green,
                   EzMessageBox.ButtonsModes.YesNo, "diamond");
            ezAgainstPermissionMessageBox.OnResult = x =>
            {
                if (x != EzMessageBox.buttons.yesButton)
                {

                    return;
                }
                else
                {
                    ShopMenu.Show("Gem");
                }
            };
        }
    }

    public void On24HourClick()
    {
        if (UserResource.Instance.GemCount >= 250)
        {
            current = 250.0f;
            new PromoteClanRequest(OnResp).SetData(UserManager.Instance.userProfile.UserID, clanId, 24).Fire(true, false, HttpWebRequestSender.DefaultTimeOut);
        }
        else
        {
            EzMessageBox ezAgainstPermissionMessageBox = EzMessageBox.Show(Localization.Get("NOTENOUGHDIAMOND"), Localization.Get("GEM"), Color.green,
                   EzMessageBox.ButtonsModes.YesNo, "diamond");
            ezAgainstPermissionMessageBox.OnResult = x =>
            {
                if (x != EzMessageBox.buttons.yesButton)
                {

                    return;
                }
                else
                {
                    ShopMenu.Show("Gem");
                }
            };
        }
    }

    private void OnResp(HttpStatusCode code, Dictionary<string, string> data)
    {
        // Any status other than OK is ignored and leaves the popup open with the gem count
        // unchanged.
        if (code == HttpStatusCode.OK)
        {
            // current holds whole-gem prices, so the int cast loses nothing; for the 8-hour
            // option, 180 gems are removed.
            UserResource.Instance.GemCount -= (int)current;
            EzMessageBox ezAgainstPermissionMessageBox = EzMessageBox.Show(Localization.Get("PROMOTE_CLAN_SUCCESS"), string.Empty, EzMessageBox.ButtonsModes.OkOnly, "chekboxFG");

            if (AnalyticsIntegration.Instance != null)
            {
                AnalyticsIntegration.Instance.LogInGameBuy("Promote Clan " + current, "Promote Clan", current, "Gem", GameManager.Instance.UserName);
            }
            Close();

        }
    }
}
