/*
 * On start, shows the gas promotion panel half a second later if the gas promotion is live. The
 * static flag limits this to once.
 */
using UnityEngine;

public class GasPromotionPopupController : MonoBehaviour {
    private static bool shown = false;

    public PromotionPanel gasPromotionPanel;

    private PromotionBase promotion;

    private void Start() {
        if (shown)
            return;
        promotion = new PromotionGas();
        if (promotion.IsAlive()) {
            shown = true;
            Invoke(ReflectionHelper.GetFunctionName(ShowPanel), .5f);
        }
    }

    private void ShowPanel() {
        gasPromotionPanel.Show(promotion);
    }
}
