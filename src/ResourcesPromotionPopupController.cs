/*
 * On start, and only for a signed-in user, shows the resources promotion panel half a second later
 * if the offer is live. The static flag limits this to once.
 */
using UnityEngine;

public class ResourcesPromotionPopupController : MonoBehaviour {
    private static bool shown = false;

    public PromotionPanel promotionPanel;

    private PromotionBase promotion;

    void Start() {
        if (shown || !UserManager.Instance.IsSignedin)
            return;
        promotion = new PromotionResources();
        if (promotion.IsAlive()) {
            shown = true;
            Invoke(ReflectionHelper.GetFunctionName(ShowPanel), .5f);
        }
    }

    private void ShowPanel() {
        promotionPanel.Show(promotion);
    }
}
