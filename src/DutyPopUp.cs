/*
 * Fills a career mission briefing. After waiting one frame it hides every duty label, then shows
 * one label per objective of the current wave, a tip and three star prizes. Wave data comes from
 * the CareerJobs component on the object named CareerWin, indexed by GameManager's wave index.
 * Prizes depend on the saved progress for the current career mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DutyPopUp : MonoBehaviour, ILocalizeKeys
{
    public UILabel[] duties;
    public UILabel TipLabel;
    public CareerPrizeUnit Unit1;
    public CareerPrizeUnit Unit2;
    public CareerPrizeUnit Unit3;

    private IEnumerator Start()
    {
        yield return null;
        foreach (var item in duties)
        {
            item.gameObject.SetActive(false);
        }

        FillInData();
    }

    void FillInData()
    {
        int CurWave = GameManager.Instance.CareerModeWaveIndex;
        CareerData CurrentWaveData = GameObject.Find("CareerWin").GetComponent<CareerJobs>().datas[CurWave];

        var CustomDestroyKey = CurrentWaveData.CustomDestroyLocalizationKey;

        // Index is the next free label. Each objective whose value is not -1 takes one label in
        // this fixed order, so duties needs at least as many labels as objectives shown.
        int Index = 0;

        if(CurrentWaveData.Dist == -1)
        {
        }
        else
        {
            string text = Localization.Get("DISTDUTY");
            if(CurrentWaveData.HostageLevel)
            {
                text = Localization.Get("PERSUIT");
            }
            // Dist is divided by 1000 for display, so 2500 shows as 2.5. Hostage levels use the
            // PERSUIT text instead.
            duties[Index].text = string.Format(text, CurrentWaveData.Dist / 1000f);
            duties[Index].gameObject.SetActive(true);
            Index++;
        }

        if (CurrentWaveData.CloseTakes == -1)
        {
        }
        else
        {
            string text = Localization.Get("CLOSEDUTY");
            // Removing {1} and any slash leaves only the {0} count in the text.
            text = text.Replace("{1}", string.Empty);
            text = text.Replace("/", string.Empty);
            duties[Index].text = string.Format(text, CurrentWaveData.CloseTakes);
            duties[Index].gameObject.SetActive(true);
            Index++;
        }

        if (CurrentWaveData.ZicZacs == -1)
        {
        }
        else
        {
            duties[Index].text = string.Format("Do {0} ZicZacs", CurrentWaveData.ZicZacs);
            duties[Index].gameObject.SetActive(true);
            Index++;
        }

        if(CurrentWaveData.WholeDamage == -1)
        {

        } else
        {
            string text = Localization.Get("WHOLDE_DAMAGE_DUTY");
            duties[Index].text = string.Format(text, CurrentWaveData.WholeDamage);
            duties[Index].gameObject.SetActive(true);
            Index++;
        }

        if (CurrentWaveData.Cars == -1)
        {
        }
        else
        {

            // Without a wave-specific key, wanted mode uses CAR_DEST_DUTY and other modes use
            // DESTORY_DOZD_CAR.
            if (string.IsNullOrEmpty(CustomDestroyKey))
            {
                CustomDestroyKey = GameManager.Instance.careerGameMode == CareerGameMode.wanted ? "CAR_DEST_DUTY" : "DESTORY_DOZD_CAR";
            }

            // Reads the dictionary directly at the current language index, so the key must exist
            // there.
            string text = Localization.dictionary[CustomDestroyKey][Localization.languageIndex];
            text = text.Replace("{1}", string.Empty);
            text = text.Replace("/", string.Empty);
            duties[Index].text = string.Format(text, CurrentWaveData.Cars);
            duties[Index].gameObject.SetActive(true);
            Index++;
        }

        if (CurrentWaveData.HeliCopters == -1)
        {
        }
        else
        {
            string text = Localization.Get("COPTER_DEST_DUTY");
            text = text.Replace("{1}", string.Empty);
            text = text.Replace("/", string.Empty);
            duties[Index].text = string.Format(text, CurrentWaveData.HeliCopters);
            duties[Index].gameObject.SetActive(true);
            Index++;
        }

        if (CurrentWaveData.Motors == -1)
        {
        }
        else
        {
            duties[Index].text = string.Format("Destroy {0} Police Motors", CurrentWaveData.Motors);
            duties[Index].gameObject.SetActive(true);
            Index++;
        }


        // A tip key missing from the dictionary only logs an error and leaves the label as it was;
        // with no key at all the tip is hidden.
        if(!string.IsNullOrEmpty(CurrentWaveData.KEY_TO_LOCALIZATION))
        {
            if(Localization.dictionary.ContainsKey(CurrentWaveData.KEY_TO_LOCALIZATION))
            {
                TipLabel.text = Localization.Get(CurrentWaveData.KEY_TO_LOCALIZATION);
            }
            else
            {
                Debug.LogError("Key Not found: " + CurrentWaveData.KEY_TO_LOCALIZATION);
            }

        } else
        {
            TipLabel.gameObject.SetActive(false);
        }


        FillPrizes(CurrentWaveData);
    }

    /// <summary>
    /// Sets the three star prizes. A star already earned in saves pays 40 percent, so FirstStar 500
    /// becomes 200. With no save element for this wave, all prizes are paid in full.
    /// </summary>
    void FillPrizes(CareerData data)
    {
        var SaveData = GameManager.Instance.careerGameMode == CareerGameMode.wanted ? CareerSaveData.LoadWantedData() : CareerSaveData.LoadCopData();

        var SaveElement = SaveData.Elements[GameManager.Instance.CareerModeWaveIndex];

        int Prize = (int)data.FirstStar;
        if (SaveElement != null)
            if (SaveElement.TaskDone == true)
            {
                Prize = (int)((int)data.FirstStar * 0.4f);
            }

        Unit1.FillData(Prize, "DO_DUTY");

        Prize = (int)data.SecondStar;

        if (SaveElement != null)
            if (SaveElement.Time == true)
            {
                Prize = (int)((int)data.SecondStar * 0.4f);
            }


        // The second star's description depends on whether this is a hostage level.
        Unit2.FillData(Prize, data.HostageLevel ? "NO_CRASH_INFO" : "GOOD_TIME_INFO");

        Prize = (int)data.ThirdStar;

        if(SaveElement != null)
        if (SaveElement.Health == true)
        {
            Prize = (int)((int)data.ThirdStar * 0.4f);
        }


        Unit3.FillData(Prize, "GOOD_HEALTH");


    }

    /// <summary>
    /// Lists the localization keys this popup uses for prize units and default destroy texts.
    /// </summary>
    public string[] GetKeys()
    {
        return new string[] { "GOOD_HEALTH", "NO_CRASH_INFO", "GOOD_TIME_INFO", "DO_DUTY", "CAR_DEST_DUTY", "DESTORY_DOZD_CAR" };
    }
}
