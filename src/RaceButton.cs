/*
 * Starts the current career level from the garage. A normal click first asks the manager's
 * CheckWarnings and stops when it returns false, while a forced load skips that check. Items are
 * then added to the car, meshes are combined, and the player's CharacterHolder runs DoJob. The
 * level loads with the story hint of the current wave's CareerData, after a covered two-second
 * wait when characters are borrowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceButton : MonoBehaviour, ILocalizeKeys
{
    /// <summary>
    /// No localization keys are reported.
    /// </summary>
    public string[] GetKeys() { return null; }

    public CareerGarageUIManager Manager;
    public string LoadLevelName = "TestLevel";

    public void OnClick()
    {
        LoadLevel(false);
    }

    public void ForceLevelLoad()
    {
        LoadLevel(true);
    }

    /// <summary>
    /// Warnings are skipped only when forced, as the recommend panel's ignore button does. Manager
    /// is checked for null before CheckWarnings is called.
    /// </summary>
    public void LoadLevel(bool ForceLoad = false)
    {
        if (!ForceLoad)
        {
            if (Manager != null && !Manager.CheckWarnings())
                return ;
        }

        if (Manager != null)
        {
            Manager.AddItemsToCar();
            Manager.CombineMeshes();
           
        }

        // The wave index selects from the datas of the first CareerJobs found, so it must be
        // within that array.
        int index = GameManager.Instance.CareerModeWaveIndex;
        CareerData data = FindObjectOfType<CareerJobs>().datas[index];
        GameObject Player = GameObject.FindWithTag("Player");
        CharacterHolder holder = Player.GetComponent<CharacterHolder>();
        // Adds a CharacterHolder when the player lacks one, so DoJob always has a target.
        if (holder == null)
        {
            holder = Player.AddComponent<CharacterHolder>();
        }
        holder.DoJob();
        // With borrowed characters the garage cover is shown and loading waits two seconds.
        // Otherwise the level loads at once.
        if (Manager != null && Manager.charactersBorrowed > 0)
        {
            StartCoroutine(LoadingLevelWithDelay(data, 2));
        }
        else
        {
            LevelChange.LoadLevelAsyncWithHint(LoadLevelName, Localization.Get(data.StoryLocalizationKey), data.StoryLocaliztionTexture);
        }
    
        
    }

    IEnumerator LoadingLevelWithDelay(CareerData data,float delay)
    {
        FindObjectOfType<CareerGarageMenu>().CoverSetState(true);
        yield return new WaitForSeconds(delay);
        LevelChange.LoadLevelAsyncWithHint(LoadLevelName, Localization.Get(data.StoryLocalizationKey), data.StoryLocaliztionTexture);

    }
}
