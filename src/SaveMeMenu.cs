using UnityEngine;

/// <summary>
/// Offer shown after a crash in classic endless when spare lives are left (menu root "SaveMeUI"):
/// one life puts the crashed car back on the road, or the player ends the run.
/// </summary>
public class SaveMeMenu : MonoBehaviour
{
    const float BlinkTime = 2.5f;

    public UILabel LifeCountLabel;

    /// <summary>
    /// True once a life was spent in this run; the high score records it.
    /// </summary>
    public bool IsSavedAnyone { get; private set; }

    // MenuManager sends Show when it opens this root.
    void Show()
    {
        LifeCountLabel.text = ((int)ClassicItemManager.Instance.Items.ExtraLifes).ToString();
    }

    public void SaveMeButton()
    {
        if ((int)ClassicItemManager.Instance.Items.ExtraLifes <= 0)
        {
            GameManager.Instance.EndGame();
            return;
        }
        ClassicItemManager.Instance.Items.ExtraLifes--;
        ClassicItemManager.Instance.SaveToFile();
        IsSavedAnyone = true;

        CarMove car = GameObject.FindWithTag("Player").GetComponent<CarMove>();
        car.UnCrash();
        BlinkVisual blink = car.GetComponent<BlinkVisual>();
        if (blink == null)
            blink = car.gameObject.AddComponent<BlinkVisual>();
        blink.Blink(BlinkTime);

        // Same resume path as the pause menu: the HUD comes back and play resumes after the
        // countdown.
        MenuManager.Instance.Show("InGameUI");
        CountdownAnimation.Instance.EndEvent -= GameManager.Instance.Resume;
        CountdownAnimation.Instance.EndEvent += GameManager.Instance.Resume;
        CountdownAnimation.Instance.Show();
    }

    public void GiveUpButton()
    {
        GameManager.Instance.EndGame();
    }
}
