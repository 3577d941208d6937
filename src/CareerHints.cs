/*
 * Sets the attached UILabel to one random localized hint on Start. Wanted mode draws from
 * WantedKeys; otherwise hostage levels use CopHostageKeys and the rest CopNormalKeys. The integer
 * Random.Range excludes its maximum, so each index is valid, but an empty array throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class CareerHints : MonoBehaviour, ILocalizeKeys
{
    public string[] WantedKeys;

    public string[] CopNormalKeys;

    public string[] CopHostageKeys;

    private void Start()
    {
        UILabel component = GetComponent<UILabel>();
        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {
            component.text = Localization.dictionary[WantedKeys[Random.Range(0, WantedKeys.Length)]][Localization.languageIndex];
        }
        else if (GameManager.Instance.careerState.HostageLevel)
        {
            component.text = Localization.dictionary[CopHostageKeys[Random.Range(0, CopHostageKeys.Length)]][Localization.languageIndex];
        }
        else
        {
            component.text = Localization.dictionary[CopNormalKeys[Random.Range(0, CopNormalKeys.Length)]][Localization.languageIndex];
        }
    }

    /// <summary>
    /// Returns all three key arrays joined, in the order wanted, cop normal, cop hostage.
    /// </summary>
    public string[] GetKeys()
    {
        List<string> list = new List<string>(WantedKeys);
        list.AddRange(CopNormalKeys);
        list.AddRange(CopHostageKeys);
        return list.ToArray();
    }
}
