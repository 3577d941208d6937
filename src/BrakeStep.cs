/*
 * Tutorial step that teaches braking. Once at least 3 unscaled seconds have passed since
 * lastFiredTime, the first call pauses the game and shows the popup. It also lifts the brake
 * widget onto the popup's front panel so it shows above the popup. Later calls end the step when
 * carMove.braking is true: they close the popup, put the widget back and hide the highlighter.
 * Init must run first to pick the widget.
 */
using UnityEngine;
public class BrakeStep : TutorialStep
{
    bool done = false;
    bool shownPopUp = false;
    bool shouldShowHighlighter = false;
    UIWidget refSprite;
    Transform originalParent;
    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 3f)
            return false;
        if (!shownPopUp)
        {
            GameManager.Instance.Pause();
            tutPopUp.Show(Localization.Get("BRAKETUT"));
            tutPopUp.ResumeGameOnClose = true;
            // The parent is saved before the widget moves so the finishing branch can put it back.
            originalParent = refSprite.transform.parent;
            refSprite.transform.SetParent(tutPopUp.FrontPanel.transform);
            refSprite.ParentHasChanged();
            if (shouldShowHighlighter)
            {
                InGameUIController.Instance.Highlighter.gameObject.SetActive(true);
                MatchHighlighter(InGameUIController.Instance.Highlighter, refSprite);
            }
            shownPopUp = true;
        }

        if (carMove.braking)
        {
            done = true;
            tutPopUp.Close();
            refSprite.transform.SetParent(originalParent);
            refSprite.ParentHasChanged();
            if(shouldShowHighlighter)
                InGameUIController.Instance.Highlighter.gameObject.SetActive(false);
        }
        return done;
    }

    public override void Init(CarMove carmove)
    {
        refSprite = InGameUIController.Instance.CurrentBrakeObject.GetComponentInChildren<UIWidget>();
        // The highlighter is used only when the active brake control is the full-screen one.
        shouldShowHighlighter = InGameUIController.Instance.CurrentBrakeObject == InGameUIController.Instance.FullScreenBrakeObject;
    }

}
