/*
 * When a panel loses focus, picks the cop or wanted promotion from the current career mode. If
 * that promotion is live, the matching panel is shown half a second later. Each mode has its own
 * static flag, so each popup appears at most once.
 */
using UnityEngine;

public class CareerPromotionPopupController : MonoBehaviour {
    private static bool shownCop = false;
    private static bool shownWanted = false;

    public PromotionPanel copPanel;
    public PromotionPanel wantedPanel;

    /// <summary>
    /// Set just before the delayed ShowPanel call is scheduled, and read by that call.
    /// </summary>
    private PromotionBase promo;

    private void OnPanelLostFocus() {
        if (GameManager.Instance.careerGameMode == CareerGameMode.police) {
            if (shownCop)
                return;
            promo = new PromotionCop();
            if (promo.IsAlive()) {
                shownCop = true;
                Invoke(ReflectionHelper.GetFunctionName(ShowPanel), .5f);
            }
        } else {
            if (shownWanted)
                return;
            promo = new PromotionWanted();
            if (promo.IsAlive()) {
                shownWanted = true;
                Invoke(ReflectionHelper.GetFunctionName(ShowPanel), .5f);
            }
        }
    }

    private void ShowPanel() {
        if (GameManager.Instance.careerGameMode == CareerGameMode.police) {
            copPanel.Show(promo);
        } else {
            wantedPanel.Show(promo);
        }
    }
}
