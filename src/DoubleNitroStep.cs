/*
 * Tutorial step for double nitro, gated on nitro level rather than time. Once nitroVolume is at
 * most 0.7, it pauses, shows the message and lifts the nitro and gas sprites above the popup. It
 * finishes when IsUsingDoubleNitroPower turns true, restoring both parents.
 */
using UnityEngine;
public class DoubleNitroStep : TutorialStep
{
    bool done = false;
    bool shownPopUp = false;
    UIWidget refSprite;
    UIWidget refSprite2;
    Transform originalParent;
    Transform originalParent2;
    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        // E.g. 0.8 returns without showing anything; 0.7 proceeds.
        if (carMove.nitroVolume > 0.7f)
            return false;

        if (!shownPopUp)
        {
            GameManager.Instance.Pause();
            tutPopUp.Show(Localization.Get("NITROX2TUT"));
            tutPopUp.ResumeGameOnClose = true;
            originalParent = refSprite.transform.parent;
            refSprite.transform.SetParent(tutPopUp.FrontPanel.transform);
            refSprite.ParentHasChanged();
            originalParent2 = refSprite2.transform.parent;
            refSprite2.transform.SetParent(tutPopUp.FrontPanel.transform);
            refSprite2.ParentHasChanged();
            shownPopUp = true;
        }
        if (carMove.IsUsingDoubleNitroPower)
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
