/*
 * A popup whose text comes from a localization key or a raw string, with one button that either
 * closes it or runs a caller-supplied action.
 */
using UnityEngine;

public class InformivePopUp : PopUp {

    public UILocalize LocalizeProperty;
    public UILocalize ButtonLocalize;
    System.Action OnButtonAction;
    bool closeOnButton = true;
    /// <summary>
    /// The key-only and explicit-text forms set closeOnButton back to true, so an action left by
    /// the three-argument form is not run.
    /// </summary>
    public void Show(string localizationKey)
    {
        LocalizeProperty.enabled = true;
        LocalizeProperty.key = localizationKey;
        closeOnButton = true;
        Show();
    }

    /// <summary>
    /// This is a quick and dirty way to set text of informative popup explicitly without localization
    /// </summary>
    /// <param name="text"></param>
    public void ShowWithExplicitText(string text)
    {
        // Disabling the localizer keeps it from overwriting the raw text on the label.
        LocalizeProperty.enabled = false;
        LocalizeProperty.GetComponent<UILabel>().text = text;
        closeOnButton = true;
        Show();
    }

    public void Show(string localizationKeyOfInfo, string LocalizationKeyOfButton, System.Action OnButtonEvent)
    {
        LocalizeProperty.enabled = true;
        LocalizeProperty.key = localizationKeyOfInfo;
        ButtonLocalize.enabled = true;
        ButtonLocalize.key = LocalizationKeyOfButton;
        OnButtonAction = OnButtonEvent;
        // Here the button runs OnButtonEvent and does not close the popup itself.
        closeOnButton = false;
        Show();
    }

    public void OnButton()
    {
        if (closeOnButton)
            Close();
        else
            OnButtonAction();
    }
}
