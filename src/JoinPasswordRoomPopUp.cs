/*
 * A password popup that compares the typed value with the expected password given to Show and runs
 * the callback on an exact, case-sensitive match.
 */
using System;
using UnityEngine;

public class JoinPasswordRoomPopUp : PopUp
{
    public UIInput Password;
    public UILabel PasswordDoesNotMatch;

    private string correctPass;

    private System.Action OnDone = new System.Action(() => { });

    public void Show(System.Action OnDone, string correctPass)
    {
        this.OnDone = OnDone;
        this.correctPass = correctPass;
        PasswordDoesNotMatch.enabled = false;
        Show();
    }

    public void JoinBut()
    {
        if (Password.value.Equals(correctPass))
        {
            OnDone();
            Close();
        }
        else
        {
            // On a mismatch the label is shown and its tween rewound to the start, so it replays
            // on each failed try.
            PasswordDoesNotMatch.enabled = true;
            PasswordDoesNotMatch.GetComponent<UITweener>().tweenFactor = 0;
            PasswordDoesNotMatch.GetComponent<UITweener>().PlayForward();
        }
    }
}
