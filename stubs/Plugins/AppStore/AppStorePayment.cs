// Stand-in for the App Store payment plug-in: nothing was ever bought, so a restore ends with nothing restored.
using System;
using UnityEngine;

public class AppStorePayment
{
    private Action<string, string> buyCallback;

    // Called with (market id, receipt) for each purchase the store hands back.
    public void SetBuyCallback(Action<string, string> callback)
    {
        buyCallback = callback;
    }

    public void RestorePurchases(Action<bool> callback)
    {
        Debug.Log("App Store: restore finished, no purchases");
        callback(true);
    }
}
