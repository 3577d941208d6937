/*
 * IAnalytic back end that forwards to Unity Analytics: purchases become transactions, the username
 * sets the user id, and screen and in-game-buy calls are rebuilt as custom events through
 * LogCustomEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Analytics
public class UnityAnalytic : IAnalytic
{
    public UnityAnalytic()
    {

    }

    public void LogPurchase(string itemId, decimal price, string currency, string username)
    {
        UnityEngine.Analytics.Analytics.Transaction(itemId, price, currency);
    }
    /// <summary>
    /// International builds use the plain transaction; other regions send the receipt and
    /// signature, and a NullReferenceException from that call is swallowed so the caller continues.
    /// </summary>
    public void LogPurchase(string itemId, decimal price, string currency, string username, string recieptData, string signature)
    {
        if (CarsDataCollection.Region == ZenvoTor.Region.International)
        {
            LogPurchase(itemId, price, currency, username);
            return;
        }
        try
        {
            UnityEngine.Analytics.Analytics.Transaction(itemId, price, currency, recieptData, signature);
        }
        catch (NullReferenceException)
        {
        }
    }

    /// <summary>
    /// The event name Screen Start and the field ScreenName are spelled differently from the other
    /// back ends, so each service records these screens under its own names.
    /// </summary>
    public void LogScreenStart(string screenName)
    {
        const string EventName = "Screen Start";
        var customFields = new Dictionary<string, object>
        {
            {"ScreenName", screenName},
        };

       LogCustomEvent(EventName, customFields);
    }
    public void LogScreenEnd(string screenName)
    {
        const string EventName = "Screen End";
        var customFields = new Dictionary<string, object>
        {
            {"ScreenName", screenName},
        };

        LogCustomEvent(EventName, customFields);
    }

    public void LogCustomEvent(string EventName, Dictionary<string, object> customFields)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(EventName, customFields);
    }

    /// <summary>
    /// Unlike AdjustAnalytics, this adds the username as a fifth field.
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
            {"username", username},
        };

        LogCustomEvent(EventName, customFields);
    }

    public void LogUsername(string username)
    {
        UnityEngine.Analytics.Analytics.SetUserId(username);
    }
}
#endregion
