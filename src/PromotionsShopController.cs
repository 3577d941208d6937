/*
 * Drives the shop's offers section. It builds the five promotions, shows the section only while
 * any of them is live, enables a card for each live promotion and opens the matching panel when a
 * card is clicked. SetUp runs on Awake, on regaining focus, and whenever the shortest remaining
 * time among live promotions, capped at one day, has counted down. When nothing is live the
 * controller disables itself, which stops that countdown. Every SetUp ends by asking all
 * promotions to reschedule their notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PromotionsShopController : MonoBehaviour, IPaymentListener {
    public GameObject RootOfferObject; //Best Offers + Cards Object
    public GameObject OfferTitleObject;

    public PromotionCard WantedPromotionCard;
    public PromotionCard CopPromotionCard;
    public PromotionCard GasPromotionCard;
    public PromotionCard carPromotionCard;
    public PromotionCard resourcesPromotionCard;

    [Header("Promotion Panels")]
    public PromotionPanel WantedPromotionPanel;
    public PromotionPanel CopPromotionPanel;
    public PromotionPanel GasPromotionPanel;
    public CarPromotionPanel carPromotionPanel;
    public PromotionPanel resourcesPromotionPanel;

    private PromotionBase[] promotions;

    private TimeSpan minSpan;

    private void Awake() {
        promotions = new PromotionBase[] { new PromotionWanted(), new PromotionCop(), new PromotionGas(), new PromotionCarLogic(), new PromotionResources() };
        SetUp();
        PaymentHelper.RegisterPaymentListener(this);
    }

    private void OnDestroy() {
        PaymentHelper.UnregisterPaymentListener(this);
    }

    private void Update() {
        // Unscaled time keeps the countdown running while the game is paused or slowed.
        minSpan -= TimeSpan.FromSeconds(Time.unscaledDeltaTime);
        if (minSpan.TotalSeconds < 0) {
            SetUp();
        }
    }

    public void OnApplicationFocus(bool focus) {
        if (focus && promotions != null) {
            SetUp();
        }
    }

    private void SetUp() {
        // The Where below calls IsAlive again, so live promotions run their checks and file reads
        // twice in one SetUp.
        var canOffers = promotions.Any(x => x.IsAlive());
        if (!canOffers) {
            RootOfferObject.SetActive(false);
            OfferTitleObject.SetActive(false);
            enabled = false;
        } else {

            RootOfferObject.SetActive(true);
            enabled = true;
            var alivePromotions = promotions.Where(x => x.IsAlive()).ToList();
            // Starting from one day caps the refresh interval; live times of 5 and 18 hours give a
            // minSpan of 5 hours.
            var min = TimeSpan.FromDays(1);
            for (int i = 0; i < alivePromotions.Count; i++) {
                var t = alivePromotions[i].GetRemainingTime();
                if (t < min)
                    min = t;
            }
            minSpan = min;
            ManageCard(WantedPromotionCard, alivePromotions, typeof(PromotionWanted));
            ManageCard(CopPromotionCard, alivePromotions, typeof(PromotionCop));
            ManageCard(carPromotionCard, alivePromotions, typeof(PromotionCarLogic));
            ManageCard(GasPromotionCard, alivePromotions, typeof(PromotionGas));
            ManageCard(resourcesPromotionCard, alivePromotions, typeof(PromotionResources));
            OfferTitleObject.SetActive(alivePromotions.Count >= 2);
        }
        foreach (var promotionBase in promotions) {
            promotionBase.ScheduleNotif();

        }
    }

    private void ManageCard(PromotionCard card, List<PromotionBase> alivePromotions, Type PromotionType) {
        // Cards match by exact runtime type, so a subclass instance would not match its parent's
        // card.
        var promotion = alivePromotions.FirstOrDefault(x => x.GetType().Equals(PromotionType));
        if (promotion == null) {
            card.Deactive();
        } else {
            card.Activate();
            card.SetPromotion(promotion);
            // Each closure captures its own promotion, and assigning it replaces the card's
            // previous handler.
            card.OnCardClick = () => OnCardClick(promotion); 
        }
    }

    private void OnCardClick(PromotionBase promotion) {
        var promotionID = promotion.GetSoomlaId();
        print (promotionID);
        // All five car pack ids go to the car panel, matching the ids PromotionCarLogic rotates
        // through; any other id only logs an error.
        switch (promotionID) {
        case "promotion_pack_cop":
            CopPromotionPanel.Show(promotion);
            break;
        case "promotion_pack_wanted":
            WantedPromotionPanel.Show(promotion);
            break;
        case "promotion_pack_gas":
            GasPromotionPanel.Show(promotion);
            break;
        case "promotion_pack_pars":
        case "promotion_pack_wolf":
        case "promotion_pack_206rc":
        case "promotion_pack_ferrari458":
        case "promotion_pack_bmw2002":
            carPromotionPanel.Show(promotion);
            break;
        case "promotion_pack_1":
            resourcesPromotionPanel.Show(promotion);
            break;
        default :
            Debug.LogErrorFormat("No Promotion Panel Set for {0} ", promotionID);
            break;
        }
    }

    public string[] GetHandledIds() {
        return null;
    }
}
