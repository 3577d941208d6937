/*
 * Resolves analytics event names to short event tokens through two fixed lookup tables, acting as
 * one of the IAnalytic back ends that AnalyticsIntegration fans calls out to. Screen and
 * in-game-buy calls are rebuilt as custom events and passed to LogCustomEvent. LogCustomEvent
 * picks a token by exact name, then by the name plus a single field value, then by a car-unlock
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class AdjustAnalytics : IAnalytic
{
    /// <summary>
    /// Maps store product ids to event tokens; keys are case-sensitive as written, and two ids,
    /// promotion_pack_bmw2002 and car_bmw_promotion, share one token, so their events cannot be
    /// told apart by token.
    /// </summary>
    private Dictionary<string, string> StoreIdToEventToken = new Dictionary<string, string>
    {
        {"gem_money","q6xf8n"},
        //packs
        {"gem_pack_165","dwmrob"},
        {"gem_pack_500","jgpjmb"},
        {"gem_pack_1200","odt9qo"},
        {"gem_pack_2500","meuu67"},
        {"gem_pack_6500","wd57mm"},
        {"gem_pack_14000","gd66io"},

        {"career_wanted_item_slot","q84x48"},
        {"career_wanted_char_slot","8q9vi5"},
        {"career_cop_item_slot","5qx29o"},
        {"career_cop_char_slot","ytzwpx"},

        {"test_item","nr3s2i"},
        {"gas_upgrade","886pec"},
        {"ads_item","osqw8d"},

        {"promotion_pack_1","1vbj33"},
        {"promotion_pack_wanted","yavj69"},
        {"promotion_pack_cop","klo36j"},
        {"promotion_pack_gas","t8ayfs"},
        {"promotion_pack_206rc","rhybi9"},
        {"promotion_pack_bmw2002","hn5nai"},
        {"car_bmw_promotion","hn5nai"},
        {"promotion_pack_ferrari458","62s5az"},
        {"promotion_pack_pars","m80pap"},
        {"promotion_pack_wolf","i8sg7a"},

        {"CLASSIC_CAR_NISSANVANET","hj9icv"},
        {"CLASSIC_CAR_SOREN","l7mvdu"},
        {"CLASSIC_CAR_INTIMIDAR","22bxap"},
        {"CLASSIC_CAR_XANTIA","sd0x0a"},
        {"CLASSIC_CAR_206RC","jgnf07"},

        {"classic_item_doublecoins", "bmad0r"},
        {"classic_item_extralife", "ou9rl1"},
    };

    /// <summary>
    /// Event-name-to-token table read by LogCustomEvent; a key such as VideoAd_Fill-Energy matches
    /// either that exact event name or the event name VideoAd sent with a single field whose value
    /// is Fill-Energy.
    /// </summary>
    private Dictionary<string, string> CustomEventDict = new Dictionary<string, string>()
    {
        {"VideoAd_Fill-Energy", "vfc4je"},

        {"VideoAd_Career-Result", "3gm9j4"},

        {"VideoAd_UnlockCar", "10v3yg"},

        {"VideoAd_Double-Coin-At-End", "y7yf6s"},
        {"VideoAd_Fill-Gas", "6fwzxu"},
        {"VideoAd_Free-Cash-Menu","c9mwp7"},
        {"VideoAd_Free-Coin-Menu", "lvt8ad"},
        {"VideoAd_End-Game-Advertisement", "cwsosr"},

        {"Cop_Completed", "rfmwpb"},
        {"Wanted_Complete","6yh85d"},

        {"NotificationClicked", "e2ihtu"},

        {"MaxPhotonCcuReached", "t94y6b"},
        {"CreatedFriendlyMatch","gtgpsu"},
        {"JoinedFriendlyMatch", "ockxh1"},
    };

    public AdjustAnalytics(string appToken, bool test = false)
    {
    }

    /// <summary>
    /// Logs that a deferred deep link arrived, then logs either its URL or a note that it was null.
    /// </summary>
    private void DeferredDeeplinkCallback(string deeplinkURL)
    {
        UnityEngine.Debug.unityLogger.Log("Deferred deeplink reported!");

        if (deeplinkURL != null)
        {
            UnityEngine.Debug.unityLogger.Log("Deeplink URL: " + deeplinkURL);
        }
        else
        {
            UnityEngine.Debug.unityLogger.Log("Deeplink URL is null!");
        }
    }

    /// <summary>
    /// Lookup order: the exact EventName first; on a miss, and only when customFields holds exactly
    /// one entry, EventName_value; on a further miss, if that value starts with Unlock, the
    /// VideoAd_UnlockCar token. The first hit wins and later steps are skipped.
    /// </summary>
    public void LogCustomEvent(string EventName, Dictionary<string, object> customFields)
    {
        string eventToken = null;

        string persianKey = null;

        // Only a single-entry field set yields a key; LogInGameBuy sends four fields, so its
        // events rely on the exact name alone, while LogScreenStart sends one, so screen MainMenu
        // is tried as ScreenStart_MainMenu.
        if (customFields != null && customFields.Count == 1)
        {
            persianKey = customFields.Values.First().ToString();
        }

        if (CustomEventDict.TryGetValue(EventName, out eventToken))
        {
        }
        else
        {
            if (!string.IsNullOrEmpty(persianKey))
            {
                string EventPlusPersianKey = string.Format("{0}_{1}", EventName, persianKey);
                // Example: ReportCareerProgress sends Cop_Completed3 with one field true; the
                // exact name misses, the key becomes True, Cop_Completed3_True also misses, and
                // True does not start with Unlock, so no token is found.
                if (CustomEventDict.TryGetValue(EventPlusPersianKey, out eventToken))
                {
                }
                else
                {
                    // Unlock fallback: event VideoAd with value UnlockCar7 misses
                    // VideoAd_UnlockCar7 and resolves to the VideoAd_UnlockCar token.
                    if (!string.IsNullOrEmpty(persianKey) && persianKey.StartsWith("Unlock"))
                    {
                        if (CustomEventDict.TryGetValue("VideoAd_UnlockCar", out eventToken))
                        {
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs item type, name, price and currency into four fields; the username argument is not
    /// included.
    /// </summary>
    public void LogInGameBuy(string ItemName, string ItemType, float price, string currency, string username)
    {
        const string EventName = "InGameBuy";
        var customFields = new Dictionary<string, object>
        {
            {"type", ItemType},
            {"name", ItemName},
            {"price", price},
            {"currency", currency},
        };

        LogCustomEvent(EventName, customFields);
    }

    public void LogPurchase(string itemId, decimal price, string currency, string username)
    {
    }

    /// <summary>
    /// Drops the receipt and signature and forwards to the four-argument overload.
    /// </summary>
    public void LogPurchase(string itemId, decimal price, string currency, string username, string recieptData, string signature)
    {
        LogPurchase(itemId, price, currency, username);
    }

    /// <summary>
    /// Sends ScreenEnd with screenName as its only field, so LogCustomEvent also tries ScreenEnd_
    /// followed by the screen name.
    /// </summary>
    public void LogScreenEnd(string screenName)
    {
        const string EventName = "ScreenEnd";
        var customFields = new Dictionary<string, object>
        {
            {"screenName", screenName},
        };

        LogCustomEvent(EventName, customFields);
    }

    /// <summary>
    /// Same shape as LogScreenEnd, so screen names are tried as ScreenStart_ followed by the name.
    /// </summary>
    public void LogScreenStart(string screenName)
    {
        const string EventName = "ScreenStart";
        var customFields = new Dictionary<string, object>
        {
            {"screenName", screenName},
        };

        LogCustomEvent(EventName, customFields);
    }

    public void LogUsername(string username)
    {
    }

    private void ClearSessionParameters()
    {
    }

    private void AddSessionParameter(string key, string value)
    {
    }
}
