/*
 * Shows one promotion's countdown as hours, minutes and seconds every frame once SetPromotion has
 * supplied a promotion. Clicks go to the OnCardClick action, which starts out as a no-op, so a
 * click before assignment does nothing.
 */
using System;
using UnityEngine;

public class PromotionCard : MonoBehaviour {
    public UILabel timeLabel;

    private PromotionBase promotion;

    public Action OnCardClick = () => {
    };

    public void Activate() {
        gameObject.SetActive(true);
    }

    public void Deactive() {
        gameObject.SetActive(false);
    }


    public virtual void SetPromotion(PromotionBase promotion) {
        this.promotion = promotion;
        enabled = true;
    }

    private void Update() {
        if (promotion == null) {
            return;
        }
        var span = promotion.GetRemainingTime();
        timeLabel.text = string.Format("{0}:{1}':{2}''", span.Hours.ToString("00"), span.Minutes.ToString("00"), span.Seconds.ToString("00"));
    }

    private void OnClick() {
        OnCardClick();
    }
}
