/*
 * Rebuilds the garage's bottom dashboard every time it is enabled. Execute refreshes the anchors
 * of the Places widgets and hides EydiButton. When more than four buttons exist, it destroys the
 * second, fourth and fifth and removes them from Buttons. RepositionGrid then sizes each place and
 * the grid's cell width from the UI root's screen width. It also trims surplus grid children from
 * the end of Places, so that the grid matches the remaining buttons, and moves each button's tween
 * start to its matching place.
 */
using System.Collections.Generic;
using UnityEngine;

public class RegionGarageObjectActivator : MonoBehaviour
{
    public GameObject EydiButton;
    public List<GameObject> Buttons;
    public Transform[] Places;
    public UIGrid BottomDashboardGrid;

    public MenuControlBase Menu;
    // Use this for initialization

    void OnEnable()
    {
        Execute();
    }

    public void Execute()
    {


        foreach (var place in Places)
        {

            place.GetComponent<UIWidget>().UpdateAnchors();
        }
        EydiButton.SetActive(false);
        if (Buttons.Count > 4)
        {
            // All three references are taken before any removal so that the indices refer to the
            // original order; for example, buttons A to F become A, C, F.
            var fifthButton = Buttons[4];
            var secondButton = Buttons[1];
            var fourthButton = Buttons[3];
            Destroy(fifthButton);
            Destroy(secondButton);
            Destroy(fourthButton);
            Buttons.Remove(fifthButton);
            Buttons.Remove(secondButton);
            Buttons.Remove(fourthButton);
        }
        RepositionGrid(Buttons.Count);
    }

    void RepositionGrid(int childCount)
    {
        var uiRoot =
        UnityEngine.Object.FindObjectOfType<UIRoot>();
        // Each place is made 5.5% of this width and each cell an equal share of it; for example,
        // width 1000 with two buttons gives places 55 wide and cells 500 wide. childCount must be
        // above zero.
        int baseGridHeight = NGUIScreenSize.GetSize(uiRoot).width;
        foreach (var place in Places)
            place.GetComponent<UIWidget>().width = (int)(baseGridHeight * 0.055);
        BottomDashboardGrid.cellWidth = baseGridHeight / childCount;
        var childsOfGrid = BottomDashboardGrid.GetChildList().Count;
        if (childsOfGrid == childCount)
            BottomDashboardGrid.Reposition();
        else
        {
            // Walks from the last grid child down to childCount, and for each index still inside
            // Places shrinks the array to i entries before removing and destroying that place.
            for (int i = childsOfGrid - 1; i >= childCount; i--)
            {
                if (Places.Length > i)
                {
                    var place = Places[i];
                    System.Array.Resize(ref Places, i);
                    BottomDashboardGrid.RemoveChild(place);
                    DestroyImmediate(place.gameObject);
                }
            }
            BottomDashboardGrid.Reposition();
        }
        for (var i = 0; i < Buttons.Count; i++)
        {
            if (Buttons[i] != null)
            {
                var tween = Buttons[i].GetComponent<NewTweenWidget>();
                // Places must have an entry at every remaining button index; Sample(0) applies the
                // tween's start state at once.
                tween.From = Places[i].GetComponent<UIWidget>();
                tween.Sample(0);
            }
        }
    }
}
