using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// Shows its hint objects one at a time until the player has stepped through them all, then saves
/// that fact so the tutorial never shows again.
/// </summary>
public class ChallengeTutorial : MonoBehaviour, IEzSaver
{
    /// <summary>
    /// save/load data
    /// </summary>
    SaveData data;

    public GameObject[] ToggleObjects;

    int index;
    void Start()
    {
        LoadData();
        // Turning itself off once the tutorial has been seen also stops any later update logic.
        gameObject.SetActive( !data.HasSeenTutorial);
        UpdateUI();


    }

    public void OnNextHint()
    {
        index++;
        // After the last hint, the seen flag is saved before the object is hidden.
        if (index >= ToggleObjects.Length)
        {
            data.HasSeenTutorial = true;
            SaveDataFunc();
            gameObject.SetActive(false);
        }
        else
            UpdateUI();
    }
    #region save and load functions

    /// <summary>
    /// Load data from the specified file
    /// </summary>
    void LoadData()
    {
        data = this.ReadFromFile<SaveData>("ChallengeTutorial.data");

    }

    /// <summary>
    /// Saves the data.
    /// </summary>
    void SaveDataFunc()
    {
        this.WriteToFile<SaveData>(data, "ChallengeTutorial.data");
    }
    #endregion

    /// <summary>
    /// update the ui based on the information and data
    /// </summary>
    private void UpdateUI()
    {
        for (int i = 0; i < ToggleObjects.Length; i++)
        {
            // Exactly one hint is active: the one whose position matches index.
            ToggleObjects[i].SetActive(i == index);
        }
    }
    public class SaveData
    {
        /// <summary>
        /// if so the tutorial image will not appear
        /// </summary>
        public bool HasSeenTutorial = false;
    }
}
