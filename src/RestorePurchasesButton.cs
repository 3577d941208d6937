/*
 * Restores store purchases on click. It shows a connecting overlay while waiting, and a native
 * error message on failure or when payments are not initialized.
 */
using UnityEngine;

public class RestorePurchasesButton : MonoBehaviour {
    GameObject loadingObj;
    void Awake()
    {
        // The whole parent is hidden on wake, so the button stays off until other code re-enables
        // it.
        transform.parent.gameObject.SetActive(false);
    }
    void OnClick()
    {
        if (PaymentHelper.initialized)
        {
            if (loadingObj == null)
                loadingObj = (GameObject)Instantiate(Resources.Load("Prefabs/ConnectingUI"));
            PaymentHelper.RestoreiOSPurchases(success =>
            {
                if (!success)
                {
                    iOSHelper.NativeMessage(Localization.Get("Error"), Localization.Get("RESTORE_ERROR"), Localization.Get("OK"));
                }
                if (loadingObj != null)
                {
                    Destroy(loadingObj);
                    loadingObj = null;
                }
            });
        }
        else
            iOSHelper.NativeMessage(Localization.Get("ERROR"), Localization.Get("APPSTORE_NOT_AVAILABLE"), Localization.Get("OK"));
    }
}
