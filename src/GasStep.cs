/*
 * Waits six seconds after the step begins, then pauses the game, shows the gas prompt and lifts
 * the gas button sprite onto the popup's front panel. When the car accelerates it closes the
 * popup, returns the sprite to its parent and finishes.
 */
using UnityEngine;

public class GasStep : TutorialStep
{
	private bool done, shownPopUp;

	private UIWidget refSprite;

	private Transform originalParent;

	public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
	{
		if (Time.unscaledTime - lastFiredTime < 6)
		{
			return false;
		}



		if (!shownPopUp)
		{
			GameManager.Instance.Pause();
			tutPopUp.Show(Localization.Get("GASTUT"));
			tutPopUp.ResumeGameOnClose = true;

			originalParent = refSprite.transform.parent;
			refSprite.transform.SetParent(tutPopUp.FrontPanel.transform);
			refSprite.ParentHasChanged();

			shownPopUp = true;
		}

		if (carMove.accelerating)
		{
			done = true;
			tutPopUp.Close();
			refSprite.transform.SetParent(originalParent);
			refSprite.ParentHasChanged();
		} 

		return done;
	}

	public override void Init(CarMove carmove)
	{
		refSprite = InGameUIController.Instance.GasSprite;
	}
}
