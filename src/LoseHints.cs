/*
 * Shows one randomly chosen localized hint on the UILabel at start. Keys must be non-empty, since
 * Range(0, 0) returns 0 and Keys[0] then throws.
 */
using UnityEngine;

public class LoseHints : MonoBehaviour, ILocalizeKeys
{
    public string[] Keys;

    string text;

    private void Start()
    {
        int rnd = Random.Range(0, Keys.Length);
        text = Localization.dictionary[Keys[rnd]][Localization.languageIndex];
        GetComponent<UILabel>().text = text;
    }

    public string[] GetKeys()
    {
        return Keys;
    }
}
