/*
 * Click plays a sound and paints the current car in this button's sprite colour.
 */
using UnityEngine;


public class ColorButton : MonoBehaviour {
    [HideInInspector]
    public ClassicGarageMenu menu;
    public void OnClick() {
        GetComponent<UIExtensions.UIPlaySoundWithVolume>().Play();
        menu.SetColorToCurrentCar(GetComponent<UISprite>().color);
    }
}
