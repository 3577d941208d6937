/*
 * Loads the given clan into the edit tab, then shows this menu.
 */
using UnityEngine;

public class EditClanMenu : MenuControlBase
{
    public EditClanTab editTab;

    public void Show(TeamCard.Data clanData)
    {
        editTab.SetData(clanData);
        base.Show(false);
    }


}
