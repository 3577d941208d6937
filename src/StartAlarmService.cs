/*
 * When the component starts, asks the Android plugin to start the daily prize alarm, using
 * localized text if the localization dictionary is loaded and the built-in English text otherwise.
 */
using UnityEngine;

public class StartAlarmService : MonoBehaviour
{
    const int NOTIF_ID = 23;
    void Start()
    {
        string content = "You will gain prizes by playing The Nitro daily";
        string title = "Daily Prize";

        if (Localization.dictionary != null)
        {
            content = Localization.Get("DAILYAWARD_TAKHTE_GAAZ");
            title = Localization.Get("DAILY_AWARD_CONTENT");
        }
        // Passes content first and title second; other platforms do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidHelper.Instance.StartAlarm(content, title);
            return;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }

}
