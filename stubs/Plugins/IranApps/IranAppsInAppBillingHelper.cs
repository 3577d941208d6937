// Stand-in for the IranApps in-app billing helper: the store's service is not on this device, so nothing is owned and nothing is bought.
using UnityEngine;

public class IranAppsInAppBillingHelper
{
    // The store's setup code; 0: the setup request was sent. No connection answer follows.
    public int SetupInAppBilling()
    {
        Debug.Log("IranApps billing: setup requested");
        return 0;
    }

    // Owned purchases: none.
    public void GetPurchases()
    {
        Debug.Log("IranApps billing: no owned purchases");
    }
}
