/*
 * Static hub for in-app purchases: the Myket path builds a JSON developer payload and buys through
 * MyketWrapper, while Iran Apps and App Store helpers sit in static fields and are driven by
 * callbacks. The shared initialized flag, also set by MyketListener, gates the Apple price and
 * currency lookups. Item IDs map to market IDs through two dictionaries, and listeners register in
 * a set.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class PaymentHelper
{
  public static Dictionary<String, String> ItemIDToMarketID;
  public static Dictionary<String, String> MarketIDToItemID;
  
  public static Action OnPurchaseFlowStarted = () => { };
  public static Action<bool> OnPurchaseFlowEnded = a => { };

  public static bool initialized = false;

  public class ProveAnswer
  {
    public string ok;
    public bool response;
    public string token;
  }

  public class PurchasePayload
  {
    public string userId;
    public string uniqueId;
    public string cloudId;
  }

  private static IranAppsInAppBillingHelper iranAppsHelper;
  
  private static AppStorePayment appStorePayment;

  private class PaymentBackUp
  {
    public List<PaymentBuyInfo> items = new List<PaymentBuyInfo>();
  }
  
  private class PaymentBuyInfo
  {
    public string Payload;
    public Dictionary<string, string> extra;
  }

  private static HashSet<IPaymentListener> paymentListeners = new HashSet<IPaymentListener>();
  private static PaymentBuyInfo CacheBuyInfoRecovery = null;
  private static PaymentBuyInfo CacheBuyInfo = null;
  private static int TriedCount = 0;

  public static void AddItems(System.Collections.IEnumerable items)
  {
    // Both maps are allocated together only when the first is null, so repeated calls keep
    // existing entries.
    if (ItemIDToMarketID == null)
    {
      ItemIDToMarketID = new Dictionary<string, string>();
      MarketIDToItemID = new Dictionary<string, string>();
    }  
  }

  public static int InitIranApps(IranAppsInAppBillingHelper helper)
  {
    iranAppsHelper = helper;
    return iranAppsHelper.SetupInAppBilling();
  }

  /// <summary>
  /// A failed connection triggers another setup attempt; success marks billing ready and then
  /// requests owned purchases.
  /// </summary>
  public static void OnIranAppsInitStatus(bool connected)
  {
    if (!connected)
      iranAppsHelper.SetupInAppBilling();
    else
    {
      initialized = true;
      iranAppsHelper.GetPurchases();
    }
  }

  public static void OnIranAppsRecovery(string MartketID, string payLoad, string Token, string orderId)
  {
    Dictionary<string, string> extraInfo = new Dictionary<string, string>();
    extraInfo.Add("purchaseToken", Token);
    extraInfo.Add("orderId", orderId);
    AndroidHelper.Instance.Toast("خرید انجام شد");
  }


  public static void RegisterPaymentListener(IPaymentListener listener) {
    if (listener == null) {
      throw new ArgumentNullException("listener");
    }

    // A duplicate registration is logged as an error rather than thrown, and the set stays
    // unchanged.
    if (!paymentListeners.Contains(listener)) {
      paymentListeners.Add(listener);
    }
    else {
      Debug.LogError("You tried to register a IPaymentListener that is already registered!");
    }
  }

  public static void UnregisterPaymentListener(IPaymentListener listener) {
    if (listener == null) {
      throw new ArgumentNullException("listener");
    }

    // Removing a listener that was never registered does nothing.
    if (paymentListeners.Contains(listener)) {
      paymentListeners.Remove(listener);
    }
  }

  public static void OnMyketBuy(MyketWrapper.PurchaseInfo info)
  {
    string marketId = info.productId;
    Dictionary<string, string> extraInfo = new Dictionary<string, string>();
    extraInfo.Add("purchaseToken", info.purchaseToken);
    extraInfo.Add("orderId", info.orderID);
  }

  public static void OnIranAppsBuy(BuyResult result)
  {
    string marketId = result.GetPurchaseItem().GetProductId();
  }
  
  public static bool BuyItem(string ItemID)
  {
    Debug.Log("BuyItem Called");
    // Returns false without starting a purchase when Unity reports the build as not genuine; true
    // only means the request was handed to MyketWrapper.
    if (!Application.genuine)
      return false;
    Debug.Log("BuyItem Prcedure");
    var CB = UnityEngine.Social.localUser.id;
    // The payload serializes as JSON with cloudId, uniqueId and userId, taken from the social
    // platform user, GameManager and UserManager, and is passed to Myket as the developer payload.
    var v = new PurchasePayload()
    {
        cloudId = CB,
        uniqueId = GameManager.Instance.UserName,
        userId = UserManager.Instance.userProfile.UserID.ToString()
    };
    string payLoad = JsonConvert.SerializeObject(v);
    MyketWrapper.Instance.Buy(ItemID, payLoad);
    return true;
  }

  public static void RestoreiOSPurchases(Action<bool> callback)
  {
    appStorePayment.SetBuyCallback((marketId, reciept) =>
    {
      string itemId = MarketIDToItemID[marketId];
    });
    appStorePayment.RestorePurchases(callback);
  }

  public static string GetApplePriceAndCurrency(string ItemID)
  {
    // Falls back to the localized BUY label when no App Store helper is set or billing is not
    // initialized.
    if (appStorePayment == null || !initialized)
      return Localization.Get("BUY");

    if (ItemIDToMarketID.ContainsKey(ItemID))
    {
    }
    return Localization.Get("BUY");
  }
  
  public static string GetAppleCurrency(string ItemID)
  {
    if (appStorePayment == null || !initialized)
      return "USD";

    if (ItemIDToMarketID.ContainsKey(ItemID))
    {
    }
    return "USD";
  }

  /// <summary>
  /// Accepts dots and commas besides digits, so every character of "1,200.50" passes.
  /// </summary>
  private static bool IsDigit(char c)
  {
    return c >= '0' && c <= '9' || c == '.' || c == ',';
  }

  private static void ShowToast(string Message)
  {
    // Toasts are shown only on Android; other platforms do nothing.
    if (Application.platform == RuntimePlatform.Android)
    {
      AndroidHelper.Instance.Toast(Message);
    }
  }

}
