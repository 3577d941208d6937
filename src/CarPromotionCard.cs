/*
 * Fills a promotion card for the car offer: after the base setup, it finds the CarsExtendedData
 * entry whose promotion id matches the promotion's id. If an entry is found, its texture goes on
 * the card.
 */
using System.Linq;
using UnityEngine;

public class CarPromotionCard : PromotionCard {
    public UITexture carTexture;

    public override void SetPromotion(PromotionBase promotion) {
        base.SetPromotion(promotion);
        var carAssets = Resources.Load<CarsExtendedDataCollection>("CarsExtendedData");
        var id = promotion.GetSoomlaId();
        var data = carAssets.carsData.FirstOrDefault(x => x.SoomlaPromotionID == id);
        if (data != null) {
            carTexture.mainTexture = data.promotionTexture;
        }
    }
}
