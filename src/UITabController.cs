/*
 * Shows one entry of Tabs at a time: ChangeTab hides the previously selected tab and shows the new
 * one, and every enable switches to tab 0. _selectedIndex starts at -1, meaning nothing has been
 * shown yet, and it keeps its value across disables.
 */
using UnityEngine;

public class UITabController : MonoBehaviour {

    public UITab[] Tabs;
    int _selectedIndex = -1;

    void OnEnable()
    {
        ChangeTab(0);
    }

    public void ChangeTab(int index)
    {
        // Reselecting the current tab does nothing, so re-enabling while tab 0 is selected leaves
        // every tab's state as it was.
        if (_selectedIndex == index)
            return;

        if (_selectedIndex != -1)
            HideTab(Tabs[_selectedIndex]);

        _selectedIndex = index;

        // index is not range-checked and must be a valid position in Tabs.
        ShowTab(Tabs[index]);

    }

    void HideTab(UITab tab)
    {
        tab.SetStat(false);
    }

    void ShowTab(UITab tab)
    {
        tab.SetStat(true);
    }


    [System.Serializable]
    public class UITab
    {
        public UITab(UITweener btnTweener, GameObject tab)
        {
            buttonTweener = btnTweener;
            Tab = tab;
        }
        public UITweener buttonTweener;
        
        public GameObject Tab;

        /// <summary>
        /// An inactive tweener is sampled straight to its end (1) or start (0), which sets the
        /// button state without animation; an active one plays forward or backward instead. Either
        /// field may be null.
        /// </summary>
        public void SetStat(bool b)
        {
            if (buttonTweener != null)
            {
                if (!buttonTweener.isActiveAndEnabled)
                    buttonTweener.Sample(b ? 1 : 0, true);
                else
                    buttonTweener.Play(b);
            }
            if (Tab != null)
                Tab.SetActive(b);
        }

    }


}
