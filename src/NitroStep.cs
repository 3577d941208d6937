/*
 * Tutorial step for nitro. After 5 seconds since lastFiredTime, it pauses, shows the message,
 * lifts the nitro and gas sprites above the popup and fills nitro. It finishes once nitroInUse is
 * true, closing the popup and restoring both parents.
 */
using UnityEngine;
public class NitroStep : TutorialStep
{
    bool done = false;
    bool shownPopUp = false;
    UIWidget refSprite;
    UIWidget refSprite2;
    Transform originalParent;
    Transform originalParent2;
    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 5f)
            return false;
        if (!shownPopUp)
        {
            GameManager.Instance.Pause();
            tutPopUp.Show(Localization.Get("NITROTUT"));
            tutPopUp.ResumeGameOnClose = true;
            originalParent = refSprite.transform.parent;
            refSprite.transform.SetParent(tutPopUp.FrontPanel.transform);
            refSprite.ParentHasChanged();
            originalParent2 = refSprite2.transform.parent;
            refSprite2.transform.SetParent(tutPopUp.FrontPanel.transform);
            refSprite2.ParentHasChanged();
            shownPopUp = true;
            // Fills the tank so the player can actually use nitro as asked.
            carMove.nitroVolume = 1f;
        }
        if (carMove.nitroInUse)
        {
            done = true;
            tutPopUp.Close();
            refSprite.transform.SetParent(originalParent);
            refSprite2.transform.SetParent(originalParent2);
            refSprite.ParentHasChanged();
            refSprite2.ParentHasChanged();
        }
        return done;
    }

    public override void Init(CarMove carmove)
    {
        refSprite = InGameUIController.Instance.NitroSprite;
        refSprite2 = InGameUIController.Instance.GasSprite;
    }
}
