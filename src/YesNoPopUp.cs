using UnityEngine;

/// <summary>
/// Popup with a question and Yes and No buttons; each button runs the action given to Show.
/// </summary>
public class YesNoPopUp : PopUp
{
    public UILabel MessageLabel;

    private System.Action OnYes;
    private System.Action OnNo;

    public void Show(string text, System.Action onYes, System.Action onNo)
    {
        MessageLabel.text = text;
        OnYes = onYes;
        OnNo = onNo;
        Show();
    }

    public void YesButton()
    {
        if (OnYes != null)
            OnYes();
    }

    public void NoButton()
    {
        if (OnNo != null)
            OnNo();
    }
}
