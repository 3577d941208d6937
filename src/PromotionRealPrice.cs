using System;
using UnityEngine;

/// <summary>
/// Writes a made-up "original" price for a reference pack into the UILabel on the same object.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class PromotionRealPrice : MonoBehaviour {
    public string ReferenceSoomlaId = "promotion_pack_cop";

    /// <summary>
    /// 81 means the real price is shown as 19% of the made-up one. Example: 9.99 * 100 / 19 =
    /// 52.58, and the ceiling makes it 53.
    /// </summary>
    public decimal additivePercent = 81;

    void Start() {
        var label = GetComponent<UILabel>();
        var gemPack = ShopPrices.GetItemPriceBySoomlaItemID(ReferenceSoomlaId);
        if (gemPack != null) {
            string currency, amount;
            var price = gemPack.PriceAfterDiscount;
            if (ShopPrices.ExtractPriceInformation(price, out amount, out currency) && amount != null && currency != null) {
                try {
                    var real = ShopPrices.ParseAmount(amount);
                    decimal fake = 100M * real / (100M - additivePercent);
                    fake = Decimal.Ceiling(fake);
                    // Only the number inside the store string is replaced, so the currency sign
                    // and its format are kept.
                    label.text = price.Replace(amount, fake.ToString()); // cool method, I mean after discount string is something like 
                    // $9,99 {PriceAfterDiscount} in  PaymentAssets08 and 9.99 in the other 
                    // So we just remove the 9,99 or 9.99 and add our fake instead
                } catch (FormatException ) {
                   label.text = Localization.Get("BUY");
                }
            }
        }
    }
}
