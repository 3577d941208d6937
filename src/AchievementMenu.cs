/*
 * Returns from the achievements screen by loading the main menu scene.
 */
using UnityEngine;

public class AchievementMenu : MonoBehaviour {

    public void BackButton()
    {
        LevelChange.LoadLevelAsync("MainMenu", true, false);
    }
}
