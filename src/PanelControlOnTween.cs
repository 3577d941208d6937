/*
 * When this object's tween finishes, activates or deactivates a target panel depending on whether
 * the tween ended at factor 1; inversBehaviour flips that choice.
 */
using UnityEngine;

[RequireComponent(typeof(UITweener))]
public class PanelControlOnTween : MonoBehaviour
{
    public UIPanel targetPanel;
    public bool inversBehaviour;


    private void OnEnable()
    {
        GetComponent<UITweener>().AddOnFinished(OnFinishTween);
    }

    void OnFinishTween()
    {
        // The comparison is exact: ending at factor 1 counts as finished forward, and anything
        // else, such as 0 after playing in reverse, does not.
        bool tweenFactorOne = GetComponent<UITweener>().tweenFactor == 1;
        if (inversBehaviour)
            targetPanel.gameObject.SetActive(!tweenFactorOne);
        else
            targetPanel.gameObject.SetActive(tweenFactorOne);
    }


    public void DisablePanel()
    {        
        targetPanel.gameObject.SetActive(true);
    }

    public void EnbalePanel()
    {        
        targetPanel.gameObject.SetActive(false);
    }
}
