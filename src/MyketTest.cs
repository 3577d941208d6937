/*
 * Button handler that asks PaymentHelper to buy the fixed test_item.
 */
using UnityEngine;

public class MyketTest : MonoBehaviour {
    public void OnBuyButton() {
        PaymentHelper.BuyItem("test_item");
    }
}
