/*
 * Currency pack card that shows its original and discounted prices and forwards clicks to
 * ClickAction.
 */
using System;
using UnityEngine;

public class ClassicShopCoinPackCardLogic : MonoBehaviour {
    public GameObject DiscountRootObject;
    public UILabel DiscountValue;
    public UILabel MainPrice;
    public UILabel PriceAfterDiscount;
    public UILabel TomanLabel;
    [HideInInspector]
    public string ItemID;

    public Action ClickAction;

    public void Initialize(float mainPrice, float discountPercent, float priceAfterDiscount, string ItemID) {
        this.ItemID = ItemID;
        // Prices show separators and no decimals; the badge appears only for a positive percent,
        // so 15 shows as 15%.
        string mainpriceStr = mainPrice.ToString("#,0");
        TomanLabel.enabled= true;


        DiscountRootObject.SetActive(discountPercent > 0);
        DiscountValue.text = discountPercent.ToString() + "%";
        MainPrice.text = mainpriceStr;
        PriceAfterDiscount.text = priceAfterDiscount.ToString("#,0");

    }

    void OnClick() {
        if (ClickAction != null)
            ClickAction();
    }
}
