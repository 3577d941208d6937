using UnityEngine;

/// <summary>
/// Error window (Prefabs/NoInternetConnectionUI): a title and a message.
/// </summary>
public class ErrorPanel : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel MessageLabel;

    public void SetMessageText(string text)
    {
        MessageLabel.text = text;
    }

    public void DisableTitle()
    {
        TitleLabel.enabled = false;
    }
}
