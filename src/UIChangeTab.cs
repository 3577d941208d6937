/*
 * When clicked, asks the assigned UITabController to switch to the tab at index.
 */
using UnityEngine;

public class UIChangeTab : MonoBehaviour {

    public UITabController tabController;
    public int index = 0;

    void OnClick()
    {
        tabController.ChangeTab(index);
    }
}
