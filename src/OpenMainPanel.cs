/*
 * Shows the linked menu panel each time this object becomes enabled.
 */
using UnityEngine;

public class OpenMainPanel : MonoBehaviour
{ 
    public MenuControlBase panel;

    private void OnEnable()
    {
        panel.Show(false);
    }
}
