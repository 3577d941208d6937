/*
 * Fills an attached popup list with each allowed language's own name and switches
 * Localization.language when the user picks one. Awake copies the known languages, sets Farsi as
 * the active language and builds the list. Start then hooks the popup's change event, which relies
 * on the popup items and allowedLanguages being in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Динамически обновляемый список языков.
/// </summary>
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelectionCustomized : MonoBehaviour
{
    UIPopupList mList;
    List<string> allowedLanguages;
    void Awake(){

        var allLanguages = new List<string>(Localization.knownLanguages);

        allowedLanguages = new List<string>(allLanguages);
        
        
        Localization.language = "Farsi";

        mList = GetComponent<UIPopupList>();
        Refresh();
    }

    void Start ()
    {
        EventDelegate.Add(mList.onChange, () =>
        {
            int index = UIPopupList.current.items.IndexOf(UIPopupList.current.value);
            Localization.language = allowedLanguages[index];
        });
    }

    /// <summary>
    /// Обновление списка языков
    /// </summary>
    public void Refresh()
    {
        if (mList != null && Localization.knownLanguages != null)
        {
            string prev = Localization.language;

            mList.Clear();

            for (int i = 0, imax = allowedLanguages.Count; i < imax; ++i)
            {
                // Switching the language for a moment makes Get return each language's own name
                // for the LANGUAGE key. The language that was active before the loop is restored
                // afterwards.
                Localization.language = allowedLanguages[i];
                mList.items.Add(Localization.Get("LANGUAGE"));

                if (prev == allowedLanguages[i])
                {
                    mList.value = Localization.Get("LANGUAGE");
                }
            }
            Localization.language = prev;
        }
    }
}
