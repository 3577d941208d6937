/*
 * Editor context-menu hook that asks PaymentHelper to buy one fixed item.
 */
using UnityEngine;

public class BazaarTest : MonoBehaviour
{
    void Start()
    {
    }

    [ContextMenu("Buy 206RC")]
    public void BuyXantia()
    {
        PaymentHelper.BuyItem("CLASSIC_CAR_206RC");
    }
}
