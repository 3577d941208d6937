/*
 * Panel that hides itself on Start when CloseOnStart is set, and resumes the game on Close when
 * ResumeGameOnClose is set.
 */
using UnityEngine;

public class PopUp : MonoBehaviour {

    public bool ResumeGameOnClose;
    public bool CloseOnStart = true;

    protected virtual void Start()
    {
        if (CloseOnStart)
            Close();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
		if(ResumeGameOnClose)
        	GameManager.Instance.Resume();
    }
}
