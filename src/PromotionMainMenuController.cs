/*
 * Shows the main menu sale button when any of the five promotions is live, and asks each promotion
 * to reschedule its notification. This runs on Awake and again each time the app regains focus.
 * The controller stays registered as a payment listener for its lifetime.
 */
using System.Linq;
using UnityEngine;

public class PromotionMainMenuController : MonoBehaviour, IPaymentListener {
    public GameObject SaleButton;

    private PromotionBase[] promotions;

    private void Awake() {
        promotions = new PromotionBase[] { new PromotionWanted(), new PromotionCop(), new PromotionGas(), new PromotionCarLogic(), new PromotionResources() };
        SetUp();
        PaymentHelper.RegisterPaymentListener(this);
    }

    private void OnDestroy() {
        PaymentHelper.UnregisterPaymentListener(this);
    }

    public void OnApplicationFocus(bool focus) {
        if (focus && promotions != null) {
            SetUp();
        }
    }


    private void SetUp() {
        // Any stops at the first live promotion, so later ones skip IsAlive here, and their
        // ScheduleNotif may find no cached data.
        SaleButton.SetActive(promotions.Any(x => x.IsAlive()));
        foreach (var promotionBase in promotions) {
            promotionBase.ScheduleNotif();
        }
    }

    public string[] GetHandledIds() {
        return null;
    }

    private void OnSaleClick() {
        ShopMenu.Show("Offers", null);
    }
}
