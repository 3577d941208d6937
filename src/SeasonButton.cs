/*
 * Sets up a season button. Init fills the SEASON format with the title, shows the lock and
 * disables the button when locked, and turns the glow off for locked buttons. SetGlow toggles the
 * glow object.
 */
using UnityEngine;

public class SeasonButton : MonoBehaviour 
{

    public UILabel label;
    public GameObject LockObj;
    public GameObject GlowObj;
    public void Init(string title, bool locked = false)
    {
        label.text = string.Format(Localization.Get("SEASON"), (title));
        LockObj.SetActive(locked);
        GetComponent<UIButton>().isEnabled = !locked;
        if (locked)
            SetGlow(false);
    }

    public void SetGlow(bool glowEbnabled)
    {
        GlowObj.SetActive(glowEbnabled); 
    }
}
