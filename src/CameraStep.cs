/*
 * Tutorial step for the change-camera button, finished by an event rather than by polling. The
 * first call after 3 seconds subscribes CameraChanged to the camera's OnCameraChanged, pauses,
 * shows an offset popup and lifts the button above it. CameraChanged sets done, closes the popup,
 * restores the button's parent and unsubscribes; DoStep only reports done.
 */
using UnityEngine;
public class CameraStep : TutorialStep
{
    bool done = false;
    bool shownPopUp = false;
    UIWidget refSprite;
    Transform originalParent;
    CameraFixed camerafixed;
    TutorialPopUp tutPopUp;
    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 3f)
            return false;
        // Kept so the event handler can close the same popup.
        this.tutPopUp = tutPopUp;
        if (!shownPopUp)
        {
            camerafixed.OnCameraChanged += CameraChanged;
            GameManager.Instance.Pause();
            tutPopUp.Show(Localization.Get("CAMTUT"));
            tutPopUp.SetLocalPos(new Vector3(-11f, 0f, 0f));
            tutPopUp.ResumeGameOnClose = true;
            originalParent = refSprite.transform.parent;
            refSprite.transform.SetParent(tutPopUp.FrontPanel.transform);
            refSprite.ParentHasChanged();
            shownPopUp = true;
        }
        return done;
    }

    private void CameraChanged()
    {
        done = true;
        tutPopUp.Close();
        refSprite.transform.SetParent(originalParent);
        refSprite.ParentHasChanged();
        camerafixed.OnCameraChanged -= CameraChanged;
    }

    public override void Init(CarMove carmove)
    {
        refSprite = InGameUIController.Instance.ChangeCamButton.GetComponent<UIWidget>();
        camerafixed = InGameUIController.Instance.cameraFixed;
    }
}
