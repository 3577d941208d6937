/*
 * Location picker for classic mode. Each location button stores a location name in GameManager,
 * resets its location index to -1, then shows one random tip and loads the game level after
 * TipTime seconds. Nothing here resets the IsShowingTip and IsLoadingLevel flags to false, so only
 * the first click on a menu instance shows a tip and starts loading.
 */
using UnityEngine;
using System.Collections;

public class ClassicLocationMenu : MonoBehaviour {

    public UILabel cashLabel;
    public GameObject[] Tips;
    public float TipTime = 4;


    bool IsShowingTip = false;
    bool IsLoadingLevel = false;

    void Awake() {
        UpdateUI();
    }
    void UpdateUI() {
        cashLabel.text = ScoreManager.Instance.userTotalClassicCash.ToString("#,0");
    }

    public void ForestButton() {
        GameManager.Instance.LocationName = "Forest";
        GameManager.Instance.locationIndex = -1;
        LoadLevel();
    }
    public void CityButton() {
        GameManager.Instance.LocationName = "City";
        GameManager.Instance.locationIndex = -1;
        LoadLevel();
    }
    public void DirtButton() {
        GameManager.Instance.LocationName = "Dirt";
        GameManager.Instance.locationIndex = -1;
        LoadLevel();
    }
    public void DesertButton() {
        GameManager.Instance.LocationName = "Dirt"; // it's Dirt, don't change names in scene! 
        GameManager.Instance.locationIndex = -1;
        LoadLevel();
    }
    public void BeachButton() {
        GameManager.Instance.LocationName = "Beach"; 
        GameManager.Instance.locationIndex = -1;
        LoadLevel();
    }



    public void LoadLevel() {
        ShowRandomTip();
        StartCoroutine(LoadGamelevel());
    }

    public void BackButton() { 
        LevelChange.LoadLevelAsync("ClassicGameMode", true, false);
    }
    IEnumerator LoadGamelevel() {
        // IsLoadingLevel is set before the LevelChange check, so an attempt dropped because
        // another load is running still blocks later clicks.
        if (!IsLoadingLevel) {
            IsLoadingLevel = true;
            if (LevelChange.isLoadingLevel) { yield break; }
            yield return new WaitForSeconds(TipTime);
            LevelChange.LoadLevelAsync("TestLevel", false, false);
        }
    }
    void ShowRandomTip() {
        if (!IsShowingTip) {
            Tips[Random.Range(0, Tips.Length)].SetActive(true);
            IsShowingTip = true;
        }
    }
}
