/*
 * Fills the car promotion panel before showing it. The promotion's id selects an entry in the
 * CarsExtendedData resource, whose texture and full name fill the panel, and the store price for
 * that id drives two price labels. The real-price label gets a higher figure, worked out so that
 * the actual price reads as an 80% discount. During a realtime network tournament the panel is not
 * shown.
 */
using System;
using System.Linq;
using UnityEngine;
using ZenvoTor;

public class CarPromotionPanel : PromotionPanel {
    public UITexture carTexture;
    public UILabel OffPriceLabel;
    public UILabel RealPriceLabel;
    public UILabel CarNameLabel;


    public override void Show(PromotionBase promotion) {
        if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork && GameManager.Instance.realTimeMode == RealTimeMode.Tournament) { // to avoid the cheaters in tournament having this promotion!
            return;
        }
        var carAssets = Resources.Load<CarsExtendedDataCollection>("CarsExtendedData");
        var data = carAssets.carsData.FirstOrDefault(x => x.SoomlaPromotionID == promotion.GetSoomlaId());
        soomlaID = promotion.GetSoomlaId();
        // With no matching entry, the labels keep whatever they showed before, but the panel is
        // still shown.
        if (data != null) {
            Config(data.promotionTexture, soomlaID, data.CarFullName);
        }
        base.Show(promotion);
    }

    private void Config(Texture2D carTexture, string soomlaId, string carName) {
        this.carTexture.mainTexture = carTexture;
        CarNameLabel.text = carName;
        // In the International region the name text is still set, but the label is hidden.
        if (CarsDataCollection.Region == Region.International) {
            CarNameLabel.enabled = false;
        }
        var gemPack = ShopPrices.GetItemPriceBySoomlaItemID(soomlaId);

        if (gemPack != null) {
            OffPriceLabel.text = gemPack.PriceAfterDiscount;
            var price = gemPack.PriceAfterDiscount;
            string currency, amount;
            decimal additivePercent = 80.0M;
            // The price labels stay as they were when no price exists or its amount and currency
            // can't be split out.
            if (ShopPrices.ExtractPriceInformation(price, out amount, out currency) && amount != null && currency != null) {
                try {
                    var real = ShopPrices.ParseAmount(amount);
                    // With 80% off, the real price is 20% of the shown figure: 9.99 gives 100 *
                    // 9.99 / 20 = 49.95, and the ceiling makes it 50.
                    decimal fake = 100M * real / (100M - additivePercent);
                    fake = Decimal.Ceiling(fake);
                    RealPriceLabel.text = price.Replace(amount, fake.ToString()); // cool method, I mean after discount string is something like 
                    // $9,99 {PriceAfterDiscount} in  PaymentAssets08 and 9.99 in the other 
                    // So we just remove the 9,99 or 9.99 and add our fake instead
                } catch (FormatException) {
                    RealPriceLabel.text = Localization.Get("BUY");
                }
            }
        }
    }
}
