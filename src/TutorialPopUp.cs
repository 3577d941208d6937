/*
 * Extends PopUp with a message label, an optional OK button and a front panel; each Show replaces
 * the stored OK callback, which OnButton invokes if one was given.
 */
using UnityEngine;

public class TutorialPopUp : PopUp
{
	public Transform PupUpTr;
	public GameObject OkObject;
	public UILabel MessageLabel;
	public UIPanel FrontPanel;

	private System.Action OnOkButton;

	public void Show(string text, bool showOk = false, System.Action OnOkButtonClicked=null)
	{
		MessageLabel.text = text;
		OkObject.SetActive(showOk);
		OnOkButton = OnOkButtonClicked;

		Show();
	}

	public void SetLocalPos(Vector3 localPos)
	{
		PupUpTr.localPosition = localPos;
	}


	public void OnButton()
	{
		if (OnOkButton != null)
		{
			OnOkButton();
		}
	}
}
