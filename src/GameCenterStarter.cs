/*
 * Unity component holding a reference to a cloud-loading UI widget.
 */
using UnityEngine;

public class GameCenterStarter : MonoBehaviour {
    public UIWidget cloudLoadingSprite;
    void Start()
    {
    }
}
