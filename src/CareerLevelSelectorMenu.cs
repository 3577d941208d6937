/*
 * Career level selector. If the scene was loaded with a "loadingWave" entry in LevelChange.Bag, it
 * starts that level at once through CopLevelCard. In Career mode, Back passes MenuToOpen = Single
 * to the main menu load.
 */
using UnityEngine;
using System.Collections.Generic;

public class CareerLevelSelectorMenu : MonoBehaviour 
{
    private void Awake()
    {
        if (LevelChange.Bag != null && LevelChange.Bag.ContainsKey("loadingWave"))
        {
            try
            {
                // The bag value must be a boxed int. A wrong type, or any exception while loading,
                // is logged instead of thrown.
                var buttonIndex = (int)LevelChange.Bag["loadingWave"];
                CopLevelCard.LoadGameLevel(buttonIndex);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
    }
    public void BackButton ()
    {
        Dictionary<string, object> bag = new Dictionary<string, object>();
        if (GameManager.Instance.gameMode == GameMode.Career)
        {
            bag.Add("MenuToOpen", "Single");
        }
        LevelChange.LoadLevelAsync("MainMenu", bag, false);
    }
}
