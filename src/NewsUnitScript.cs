/*
 * Displays a single news item, with its title, its bullet-formatted content and an optional action
 * button. The button is placed for the UI text direction. It opens the item's intent on Android or
 * treats the intent as a URL on other platforms.
 */
using UnityEngine;

public class NewsUnitScript : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel content;
    public UIExtensions.Grid NewsContentGrid;
    public Transform okButton;
    public float OKRTLPos;
    public float OKLTRPos;
    NewsMaster.NewsData data;
    public long Id { get; private set; }

    
    public void Init(NewsMaster.NewsData data)
    {
        Id = data.id;
        
        // Only the exact value "ltr" uses the left-to-right position; every other value uses the
        // right-to-left one.
        if (Localization.Get("LANGUAGE_DIRECTION") == "ltr")
            okButton.localPosition = new Vector3(OKLTRPos, okButton.localPosition.y, 0);
        else
            okButton.localPosition = new Vector3(OKRTLPos, okButton.localPosition.y, 0);

        print(Localization.language + Localization.languageIndex);

        this.data = data;
        // Each "#" starts a new bulleted line: "A#B" becomes "A", then "- B" on the next line.
        content.text =data.content.Replace("#", "\n- ");
        TitleLabel.text = data.title;

        // Items without an intent hide the action button. OnMoreButton repeats the check as well.
        if (data == null || string.IsNullOrEmpty(data.intent))
            okButton.gameObject.SetActive(false);
    }

    public void OnMoreButton()
    {
        if (data == null || string.IsNullOrEmpty(data.intent)) return;
        
        // On Android the intent is sent with its action and extra. Elsewhere the intent string is
        // opened as a URL.
        if (Application.platform == RuntimePlatform.Android)
            AndroidHelper.Instance.ImplicitIntent(data.intent,data.intentaction,data.extra);
        else
            Application.OpenURL(data.intent);
    }

}
