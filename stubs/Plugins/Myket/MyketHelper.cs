// Stand-in for the Myket store's Java billing helper (com.mykethelper.payment.MyketHelper): it answers unpaid; only a test that sets Pays may have a purchase go through.
using com.unity3d.player;
using UnityEngine;

namespace com.mykethelper.payment
{
    public static class MyketHelper
    {
        const string Listener = "MyketListener";

        // Set by a test only: the store then completes the purchases asked of it.
        public static bool Pays;

        // Connects to the store, then reports the unconsumed items owned: none.
        public static void Init(string base64EncodedPublicKey)
        {
            UnityPlayer.UnitySendMessage(Listener, "OnInitSuccess", "");
            UnityPlayer.UnitySendMessage(Listener, "OnQueryItem", "0");
        }

        public static void Buy(string sku, string payLoad, bool consumeable)
        {
            if (!Pays)
            {
                Debug.Log("Myket: purchase of " + sku + " not paid");
                return;
            }
            var time = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var purchase = new Newtonsoft.Json.Linq.JObject
            {
                ["orderId"] = "order-" + time,
                ["packageName"] = Application.identifier,
                ["productId"] = sku,
                ["purchaseTime"] = time,
                ["developerPayload"] = payLoad,
                ["purchaseToken"] = "token-" + time
            };
            UnityPlayer.UnitySendMessage(Listener, "OnBuySuccess", purchase.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
