/*
 * Contract for an analytics backend: it logs purchases, in-game buys, screen starts and ends,
 * custom events and usernames.
 */
using System.Collections.Generic;

public interface IAnalytic {
   void LogPurchase(string itemId, decimal price, string currency, string username);
   /// <summary>
   /// This overload adds receipt data and a signature to the purchase fields.
   /// </summary>
   void LogPurchase(string itemId, decimal price, string currency, string username, string recieptData, string signature);
   void LogScreenStart(string screenName);
   void LogScreenEnd(string screenName);
   void LogCustomEvent(string EventName, Dictionary<string, object> customFields);

   void LogInGameBuy(string ItemName, string ItemType,  float price, string currency, string username);
   void LogUsername(string username);
}
