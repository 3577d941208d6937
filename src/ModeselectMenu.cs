/*
 * Handles the mode buttons: it sets GameManager's game mode before loading the matching scene, so
 * that scene sees the mode, or it returns to the main menu.
 */
using UnityEngine;

public class ModeselectMenu : MonoBehaviour
{
    public void KnockOutChoice()
    {
        GameManager.Instance.gameMode = GameMode.KnockOut;
        LevelChange.LoadLevelAsync("ClassicGarage", updateProgress: true, showLoadingScreen: false);
    }

    public void FriendChoice()
    {
        GameManager.Instance.gameMode = GameMode.FriendPlay;
        LevelChange.LoadLevelAsync("ChallengeLevel", updateProgress: true, showLoadingScreen: false);
    }

    public void BackButton()
    {
        LevelChange.LoadLevelAsync("MainMenu", updateProgress: true, showLoadingScreen: false);
    }

}
