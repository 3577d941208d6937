/*
 * Turns this object's collider off once a drag starts and back on when the press ends. A click
 * asks the parent ClassicGarageMenu to enter showoff mode.
 */
using UnityEngine;

public class GotoShowoffArea : MonoBehaviour
{
    void OnDrag(Vector2 delta)
    {
        GetComponent<Collider>().enabled = false;
    }

    void OnPress(bool press)
    {
        if (!press)
            GetComponent<Collider>().enabled = true;
    }

    void OnClick()
    {
        GetComponentInParent<ClassicGarageMenu>().GotoShowoffMode();
    }
}
