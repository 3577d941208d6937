/*
 * Shows one tutorial hint at a time. ShowHint stores the callback, turns on only the chosen
 * highlighter, sets the text and shows the hint; the next button hides the hint and then runs the
 * stored callback.
 */
using UnityEngine;
using System;

public class MultiTutorialPanel : MonoBehaviour
{
    public UILabel hintText;
    public GameObject hintRoot;
    public GameObject[] highlighters;
    private Action OnNextClicked;

    public void OnNextButton()
    {
        hintRoot.SetActive(false);
        if (OnNextClicked != null)
        {
            OnNextClicked();
        }
    }

    public void ShowHint(string hintContent, int highlighterIndex, Action OnNextClicked)
    {
        this.OnNextClicked = OnNextClicked;
        ShowHighlighter(highlighterIndex);
        hintText.text = hintContent;
        hintRoot.SetActive(true);
    }

    void ShowHighlighter(int highlighterIndex)
    {
        // An index outside the array turns every highlighter off.
        for(int i = 0; highlighters!= null && i <  highlighters.Length; i++)
        {
            highlighters[i].SetActive(i==highlighterIndex);
        }
    }
}
