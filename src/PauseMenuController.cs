/*
 * Resume switches to the in-game UI and plays the countdown, whose end resumes the game. The
 * handler is removed before it is added, so it stays registered only once.
 */
using UnityEngine;

public class PauseMenuController : InGameMenuCommon
{
    public void ResumeButton()
    {
        MenuManager.Instance.Show("InGameUI");
        CountdownAnimation.Instance.EndEvent -= GameManager.Instance.Resume;
        CountdownAnimation.Instance.EndEvent += GameManager.Instance.Resume;
        CountdownAnimation.Instance.Show();
    }
}
