/*
 * Career garage menu that hides its duty panel on Start and lets other code toggle a cover object.
 */
using UnityEngine;

public class CareerGarageMenu : MenuControlBase 
{
    public MenuControlBase DutyPanel;
    public GameObject Cover;
    public void CoverSetState(bool b)
    {
        Cover.SetActive(b);
    }

    void Start () 
    {
        DutyPanel.Show(false);
    }
    
}
