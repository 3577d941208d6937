/*
 * Button handlers for the single-player menu. Each handler sets the game mode, and for career
 * modes the police or wanted variant, before asynchronously loading that mode's scene; Back closes
 * the menu.
 */
using UnityEngine;

public class SinglePlayerModeMenu : MenuControlBase
{
    public void ClassicButton()
    {
        GameManager.Instance.gameMode = GameMode.Classic;
        LevelChange.LoadLevelAsync("ClassicGarage", true, false);
    }

    public void CopButton()
    {
        GameManager.Instance.gameMode = GameMode.Career;
        GameManager.Instance.careerGameMode = CareerGameMode.police;
        LevelChange.LoadLevelAsync("CareerCopLevelSelector", true, false);
    }

    public void WantedButton()
    {
        GameManager.Instance.gameMode = GameMode.Career;
        GameManager.Instance.careerGameMode = CareerGameMode.wanted;
        LevelChange.LoadLevelAsync("CareerWantedLevelSelector", true, false);
    }

    public void BackButton()
    {
        Close(false);
    }
}
