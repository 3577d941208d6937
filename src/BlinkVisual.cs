/*
 * Makes an object flash by switching its child renderers on and off for a given time, then leaves
 * them shown. Blink restarts the flashing coroutine and Reset cuts it short. While it flashes, the
 * object sits on the "Water" layer, and it goes back to "Traffic" when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlinkVisual : MonoBehaviour
{
    List<Renderer> renderers;
    public float EachBlinkDelay = 0.2f;
    bool RenderersVisible = true;

    // Use this for initialization
    void Awake()
    {
        var rnds = GetComponentsInChildren<Renderer>();
        // Renderers that carry a HeadLightController, or whose name contains "shadow" in any
        // letter case, are left out and never toggled.
        renderers = rnds.Where((Renderer a) => a.GetComponent<HeadLightController>() == null && !a.name.ToLower().Contains("shadow")).ToList();
    }

    public void Blink(float BlinkTime)
    {

        // Stopping first makes a second call restart the timer, so two toggling loops never fight
        // over the same renderers.
        StopAllCoroutines();

        StartCoroutine(Blinking(BlinkTime));
    }

    public void Reset()
    {
        StopAllCoroutines();
        gameObject.layer = LayerMask.NameToLayer("Traffic");
        // If the renderers are already shown, the coroutine stop and the layer change are all that
        // is needed.
        if (RenderersVisible)
            return;

        RenderersVisible = true;
        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].enabled = RenderersVisible;
        }
    }

    IEnumerator Blinking(float BlinkTime)
    {
        float t = 0;
        gameObject.layer = LayerMask.NameToLayer("Water");
        while (t < BlinkTime)
        {
            RenderersVisible = !RenderersVisible;
            for (int i = 0; i < renderers.Count; i++)
            {
                renderers[i].enabled = RenderersVisible;

            }
            // Time only counts while timeScale is above zero. With a 1 s blink and a 0.2 s delay
            // this gives roughly five toggles.
            t += EachBlinkDelay * ((Time.timeScale > 0 ? 1 : 0));
            yield return new WaitForSeconds(EachBlinkDelay);
        }

        // An odd number of toggles ends with the renderers hidden, so they are turned back on
        // here.
        if (!RenderersVisible)
        {
            RenderersVisible = true;
            for (int i = 0; i < renderers.Count; i++)
            {
                renderers[i].enabled = RenderersVisible;
            }
        }



        gameObject.layer = LayerMask.NameToLayer("Traffic");
    }

}
