/*
 * After a 1 second gap, pauses and shows the overtake message. Its close callback marks the step
 * done and closes the popup; no HUD element is moved.
 */
using UnityEngine;
public class ClassicOvertakeStep : TutorialStep
{
    bool shownPopUp = false;
    bool done = false;
    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 1f)
            return false;
        if (!shownPopUp)
        {
            tutPopUp.ResumeGameOnClose = true;
            tutPopUp.Show(Localization.Get("CLASSIC_OVERTAKE_TUT"), true, () => { done = true; tutPopUp.Close(); });
            GameManager.Instance.Pause();
            shownPopUp = true;
        }
        return done;
    }

    public override void Init(CarMove carmove)
    {
    }
}
