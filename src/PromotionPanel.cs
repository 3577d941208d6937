/*
 * Base popup for one promotion. Show stores the promotion and its id and activates the panel, and
 * BuyButton starts a purchase of that id. Every frame the countdown label is refreshed and
 * recoloured. Payment listening is active only while the panel is enabled.
 */
using UnityEngine;

public class PromotionPanel : MonoBehaviour, IPaymentListener {
    public UILabel TimeLabel;
    protected string soomlaID;

    protected PromotionBase promotion;

    static Color timingOutColor = new Color32(0xff, 0xc1, 0x00, 0xff);

    private void OnEnable() {
        PaymentHelper.RegisterPaymentListener(this);
    }

    private void OnDisable() {
        PaymentHelper.UnregisterPaymentListener(this);
    }


    public virtual void Show(PromotionBase promotion) {
        this.promotion = promotion;
        soomlaID = promotion.GetSoomlaId();
        gameObject.SetActive(true);
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    public void BuyButton() {
        PaymentHelper.BuyItem(soomlaID);
    }

    public string[] GetHandledIds() {
        return null;
    }

    private void Update() {
        if (promotion == null || TimeLabel == null) {
            return;
        }
        var span = promotion.GetRemainingTime();
        TimeLabel.text = string.Format("{0}:{1}':{2}''", span.Hours.ToString("00"), span.Minutes.ToString("00"), span.Seconds.ToString("00"));
        // One hour or less uses timingOutColor. Only the Hours component is printed, so whole days
        // are left out of the display.
        if (span.TotalHours > 1) {
            TimeLabel.color = Color.white;
        } else {
            TimeLabel.color = timingOutColor;
        }
    }
}
