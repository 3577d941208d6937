/*
 * Adds the given amount to the NGUI depth of each widget that GetComponentsInChildren finds on
 * this object and its active children; 5 moves depth 10 to 15.
 */
using UnityEngine;

public class ChangeWidgetOrder : MonoBehaviour 
{
    public void AddOrder(int order)
    {
        UIWidget[] ws = GetComponentsInChildren<UIWidget>();
        foreach (UIWidget w in ws) w.depth += order;
    }
}
