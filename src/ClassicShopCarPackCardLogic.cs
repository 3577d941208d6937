/*
 * Car pack card: Initialize fills the prices, hides the discount badge when the discount is zero
 * or the car is owned, and shows the bought marker; clicks run ClickAction only while not bought.
 */
using UnityEngine;

public class ClassicShopCarPackCardLogic : MonoBehaviour {
    public GameObject DiscountRootObject, BoughtRootObject;
    public UILabel DiscountValue, MainPrice, PriceAfterDiscount;
    public System.Action ClickAction;
    bool BoughtState = false;
    public void Initialize(string mainPrice, float discountPercent, string priceAfterDiscount, bool isBought) {
        BoughtState = isBought;
        BoughtRootObject.SetActive(isBought);
        DiscountRootObject.SetActive(discountPercent > 0 && !isBought);
        DiscountValue.text = discountPercent.ToString() + "%";
        MainPrice.text = mainPrice;
        PriceAfterDiscount.text = priceAfterDiscount;
    }

    void OnClick() {
        if (!BoughtState)
            ClickAction?.Invoke();
    }
}
