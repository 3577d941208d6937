using System;
using System.Linq;
using UnityEngine;

public class FontOverLocalization : MonoBehaviour
{
    public FontOverLocalizationData[] data;
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// NGUI sends OnLocalize on language change. The first entry whose Language matches wins. With
    /// no match, the current font stays.
    /// </summary>
    void OnLocalize()
    {
        // Only change the Label's font when this component is on an active game object
        if (enabled)
        {
            FontOverLocalizationData set = data.FirstOrDefault(q => q.Language == Localization.language);
            if (set != null)
            {
                GetComponent<UILabel>().trueTypeFont = set.font;
            }
        }
    }
}

[Serializable]
public class FontOverLocalizationData
{
    public string Language;
    public Font font;
}
