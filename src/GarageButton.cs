/*
 * On click, turns the objects handled by RestartButton back on and loads the CareerGarage scene
 * asynchronously, with the same arguments in either career mode.
 */
using UnityEngine;

public class GarageButton :MonoBehaviour
{
    void OnClick()
    {
        RestartButton.SetObjectsActivation(true);

        if (GameManager.Instance.careerGameMode == CareerGameMode.police)
        {
            LevelChange.LoadLevelAsync("CareerGarage", true, false);
        }else
        {
            LevelChange.LoadLevelAsync("CareerGarage", true,false);
        }
    }
}
