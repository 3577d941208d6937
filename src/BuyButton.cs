/*
 * Holds one click callback set by Register, each call replacing the last, and invokes it from
 * OnClick when set.
 */
using System;
using UnityEngine;

public class BuyButton : MonoBehaviour
{
    Action ClickEvent;

    public void Register(Action clickEvent)
    {
        ClickEvent = clickEvent;
    }

    void OnClick()
    {
        if (ClickEvent != null)
            ClickEvent();
    }
}
