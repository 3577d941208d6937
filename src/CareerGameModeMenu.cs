/*
 * Career mode buttons: each stores the chosen career mode on GameManager and loads that mode's
 * level selector scene. Back loads the main menu.
 */
using UnityEngine;

public class CareerGameModeMenu : MonoBehaviour 
{
        
    public void CopButton ()
    {
        GameManager.Instance.careerGameMode = CareerGameMode.police;
        LevelChange.LoadLevelAsync("CareerCopLevelSelector");
    }
    public void WantedButton ()
    {
        GameManager.Instance.careerGameMode = CareerGameMode.wanted;
        LevelChange.LoadLevelAsync("CareerWantedLevelSelector");
    }
    public void BackButton ()
    {
        LevelChange.LoadLevelAsync("MainMenu");
    }

    
}
