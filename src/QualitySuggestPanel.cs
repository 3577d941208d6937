using UnityEngine;

/// <summary>
/// Suggests the lowest graphics quality when the game ran slowly (Prefabs/QualitySuggestPanel).
/// </summary>
public class QualitySuggestPanel : PopUp
{
    static QualitySuggestPanel instance;

    public static new void Show()
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load<QualitySuggestPanel>("Prefabs/QualitySuggestPanel"));
            instance.CloseOnStart = false;
        }
        instance.gameObject.SetActive(true);
    }
}
