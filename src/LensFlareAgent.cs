/*
 * Shows the sibling LensFlare at the brightness DayNightShaderAgent reports, hiding it below 0.01.
 */
using UnityEngine;

public class LensFlareAgent : MonoBehaviour
{
    private LensFlare flare;
	
	void Start ()
    {
        flare = GetComponent<LensFlare>();
        // DayNightShaderAgent.Instance must already be set by its Awake when this Start runs.
        DayNightShaderAgent.Instance.OnLensFlareBrightnessChange += OnFlareChange;
	}

    void OnFlareChange(float brightness)
    {
        if (brightness < 0.01f)
        {
            flare.enabled = false;
        }
        else
        {
            flare.enabled = true;
            flare.brightness = brightness;
        }
    }
}
