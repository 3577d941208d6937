/*
 * After a 1 second gap, lifts the duties panel above the popup, shows the duty message and pauses.
 * The popup's callback marks the step done, closes it and returns the panel to its saved parent.
 */
using UnityEngine;

public class DutiesTutorialStep : TutorialStep
{
    bool shownPopUp = false;
    bool done = false;
    private UIWidget refSprite;
    private Transform originalParent;
    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 1f)
            return false;
        if (!shownPopUp)
        {
            tutPopUp.ResumeGameOnClose = true;
            // The parent is saved before reparenting so the callback can restore it.
            originalParent = refSprite.transform.parent;
            refSprite.transform.SetParent(tutPopUp.FrontPanel.transform);
            refSprite.ParentHasChanged();
            tutPopUp.Show(Localization.Get("DUTYTUT"), true, () => 
            {
                done = true;
                tutPopUp.Close();
                refSprite.transform.SetParent(originalParent);
                refSprite.ParentHasChanged();
            });
            GameManager.Instance.Pause();
            shownPopUp = true;
        }
        return done;
    }

    public override void Init(CarMove carmove)
    {
        refSprite = InGameUIController.Instance.DutiesContainer;
    }
}
