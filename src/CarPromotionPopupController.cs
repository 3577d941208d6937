/*
 * When the tutorial ends, shows the car promotion panel half a second later if the car promotion
 * is live. The static flag limits this to once across all instances and scene loads.
 */
using UnityEngine;

public class CarPromotionPopupController : MonoBehaviour {
    private static bool shown = false;
    public CarPromotionPanel carPromotionPanel;

    private PromotionBase promotion;

    public void OnTutorialEnded() {
        if (shown)
            return;
        promotion = new PromotionCarLogic();
        if (promotion.IsAlive()) {
            shown = true;
            this.Invoke(ReflectionHelper.GetFunctionName(ShowPanel), .5f);
        }
    }

    private void ShowPanel() {
        if (carPromotionPanel != null) {
            carPromotionPanel.Show(promotion);
        }
    }
}
