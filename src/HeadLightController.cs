/*
 * Switches a headlight's renderer, extra renderers and optional Light on at night and off by day.
 * Start takes the initial state from ClockController.IsDay; the clock's OnDay and OnNight are
 * hooked only after a level named "TestLevel" loads, with IsDay reread one frame later.
 * Event-driven switches wait a random 0–1 s, spreading them over a second, and quality changes
 * from the base class reapply the current state.
 */
using UnityEngine;
using System.Collections;
using System;

public class HeadLightController : QualityBase
{
    public Renderer[] AdditionalRenderers;
    public Light myLight;

    Renderer myRenderer;
    bool state;

    void Awake()
    {
        // Subscribed here and removed again in OnDestroy.
        LevelChange.OnLevelWasLoaded += OnLevelLoaded;
    }

    private void OnDestroy()
    {
        LevelChange.OnLevelWasLoaded -= OnLevelLoaded;
        ClockController clock = ClockController.Instance;
        if (clock != null)
        {
            clock.OnDay -= OnDay;
            clock.OnNight -= OnNight;
        }
    }
    private void Start()
    {
        myRenderer = GetComponent<Renderer>();
        ClockController clock = ClockController.Instance;
        if (clock != null)
        {
            state = !clock.IsDay;
        }
        UpdateState();
    }

    void OnLevelLoaded()
    {
        // Each level load starts with lights off until the clock is consulted.
        state = false;
        UpdateState();
        if (LevelChange.loadedLevelName.Equals("TestLevel"))
        {
            ClockController clock = ClockController.Instance;
            if (clock != null)
            {
                // Removing before adding stops repeated loads from stacking duplicate handlers.
                clock.OnDay -= OnDay;
                clock.OnNight -= OnNight;
                clock.OnDay += OnDay;
                clock.OnNight += OnNight;
            }
            StartCoroutine(RefreshStatusDelayed());
        }
    }

    void OnDay()
    {
        state = false;
        // Invoke looks UpdateState up by name, so renaming that method silently breaks the delayed
        // switch.
        Invoke("UpdateState", UnityEngine.Random.Range(0f, 1f));
    }

    void OnNight()
    {
        state = true;
        Invoke("UpdateState", UnityEngine.Random.Range(0f, 1f));
    }

    void UpdateState()
    {
        // myRenderer is set in Start, so calls arriving earlier do nothing.
        if (myRenderer == null) return;

        for (int i = 0; AdditionalRenderers != null && i < AdditionalRenderers.Length; i++)
            AdditionalRenderers[i].enabled = state;

        if (myLight)
        {
            // On Fantastic quality on iPhone or the macOS editor the Light covers every layer and
            // the renderer is hidden; otherwise the Light skips the Asphalt layer and the renderer
            // follows the state.
            if (GameSettings.Instance.data.qulityType == QualityType.Fantastic
                && (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor))
            {
                myLight.cullingMask = ~0;
                myLight.enabled = state;
                myRenderer.enabled = false;
            }
            else
            {
                myLight.enabled = state;
                myLight.cullingMask = ~(1 << LayerMask.NameToLayer("Asphalt"));
                myRenderer.enabled = state;
            }
        }
        else
        {
            myRenderer.enabled = state;
        }
    }

    protected override void OnQualityChange()
    {
        UpdateState();
    }

    IEnumerator RefreshStatusDelayed()
    {
        // Waits one frame before rereading IsDay.
        yield return null;
        ClockController clock = ClockController.Instance;
        if (clock != null)
        {
            state = !clock.IsDay;
        }
        UpdateState();
    }

}
