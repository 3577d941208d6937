/*
 * IAnalytic back end whose LogCustomEvent body is empty, so the calls routed through it record
 * nothing. LogInGameBuy and LogUsername still build their field dictionaries, with username
 * included, before handing them to that method.
 */
using System.Collections.Generic;

public class AnswersAnalytic : IAnalytic
{

    public AnswersAnalytic()
    {
        
    }

    public void LogPurchase(string itemId, decimal price, string currency, string username)
    {
    }
    /// <summary>
    /// Drops the receipt and signature and forwards to the four-argument overload.
    /// </summary>
    public void LogPurchase(string itemId, decimal price, string currency,string username , string recieptData ,string signature)
    {
        LogPurchase(itemId, price, currency, username);
    }

    public void LogScreenStart(string screenName)
    {

    }
    public void LogScreenEnd(string screenName)
    {

    }
    public void LogCustomEvent(string EventName, Dictionary<string, object> customFields)
    {

    }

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
    /// <summary>
    /// Sends the username as a UserIdentity custom event instead of setting a user id.
    /// </summary>
    public void LogUsername(string username)
    {
        const string EventName = "UserIdentity";
        var customFields = new Dictionary<string, object>
        {
            {"username", username},
        };

        LogCustomEvent(EventName, customFields);
    }

}
